// Stand-in for the Uzu framework's TouchObserver: reports touches that begin and end, from Input.touches.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Uzu
{
    public class TouchObserver
    {
        public struct TouchWrapper
        {
            public int touchId;
            public Vector2 position;
        }

        public Action<TouchWrapper> OnTouchBegin;
        public Action<int, Vector2> OnTouchEnd;

        private int _maxTouches;
        private List<int> _touchIds = new List<int>();

        public TouchObserver(int maxTouches)
        {
            _maxTouches = maxTouches;
        }

        // The engine's Touch carries no id, position or phase, so a touch is known by its slot in
        // Input.touches: it begins when the slot appears and ends when it goes.
        public void Update()
        {
            int count = System.Math.Min(Input.touches.Length, _maxTouches);
            for (int i = _touchIds.Count - 1; i >= 0; --i)
            {
                int touchId = _touchIds[i];
                if (touchId >= count)
                {
                    _touchIds.RemoveAt(i);
                    if (OnTouchEnd != null)
                    {
                        OnTouchEnd(touchId, new Vector2(0, 0));
                    }
                }
            }
            for (int touchId = 0; touchId < count; ++touchId)
            {
                if (!_touchIds.Contains(touchId))
                {
                    _touchIds.Add(touchId);
                    if (OnTouchBegin != null)
                    {
                        TouchWrapper touch = new TouchWrapper();
                        touch.touchId = touchId;
                        OnTouchBegin(touch);
                    }
                }
            }
        }

        // Forgets the tracked touches without reporting their end.
        public void ClearTouches()
        {
            _touchIds.Clear();
        }
    }
}
