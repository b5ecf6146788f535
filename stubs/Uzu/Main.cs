// Stand-in for the Uzu framework's Main: the app's root behaviour; it wakes before every other script.
using UnityEngine;

namespace Uzu
{
    [DefaultExecutionOrder(-1000)]
    public class Main : MonoBehaviour
    {
        private static Main _instance;

        public static Main Instance
        {
            get { return _instance; }
        }

        protected virtual void OnMainBegin()
        {
        }

        protected virtual void OnMainBegin2()
        {
        }

        protected virtual void OnMainEnd()
        {
        }

        private void Awake()
        {
            _instance = this;
            OnMainBegin();
        }

        private void Start()
        {
            OnMainBegin2();
        }

        private void OnDestroy()
        {
            OnMainEnd();
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
