// Stand-in for the Unity engine's Coroutine: a running IEnumerator; nested IEnumerators run inside it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingFor;
        private int _yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; }

        internal bool Done { get; private set; }

        internal bool WaitsForEndOfFrame
        {
            get { return _waitingFor is WaitForEndOfFrame; }
        }

        // Ready in the frame's coroutine pass: null, numbers and WWW mean the next frame.
        internal bool IsReady()
        {
            if (_waitingFor is AsyncOperation operation)
            {
                return operation.isDone;
            }
            if (_waitingFor is Coroutine other)
            {
                return other.Done;
            }
            return Time.frameCount > _yieldFrame;
        }

        internal void Stop()
        {
            Done = true;
            _stack.Clear();
        }

        // Runs the routine up to its next yield.
        internal void Advance()
        {
            while (!Done)
            {
                if (_stack.Count == 0)
                {
                    Done = true;
                    return;
                }
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    // The exception is printed as an error line, while Unity logs it as an
                    // exception; in both, the coroutine ends here.
                    Debug.LogError(e.ToString());
                    Stop();
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    _stack.Push(nested);
                }
                else
                {
                    _waitingFor = top.Current;
                    _yieldFrame = Time.frameCount;
                    return;
                }
            }
        }
    }
}
