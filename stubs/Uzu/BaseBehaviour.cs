// Stand-in for the Uzu framework's BaseBehaviour: a MonoBehaviour with a cached Transform.
using UnityEngine;

namespace Uzu
{
    public class BaseBehaviour : MonoBehaviour
    {
        private Transform _cachedXform;

        // Filled lazily too, so it works on objects whose Awake has not run yet (inactive panels).
        public Transform CachedXform
        {
            get
            {
                if (_cachedXform == null)
                {
                    _cachedXform = gameObject.transform;
                }
                return _cachedXform;
            }
        }

        protected virtual void Awake()
        {
            _cachedXform = gameObject.transform;
        }
    }
}
