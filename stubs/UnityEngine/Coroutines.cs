// Stand-in for Unity's coroutines and yield instructions (engine stand-in: simulated frames and time).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) => _seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // The coroutine runner runs it as a nested enumerator: it waits a frame while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _done, _ready;
        internal float _progress;
        public bool isDone => _done;
        public float progress => _progress;

        internal AsyncOperation Complete()
        {
            _done = true;
            _progress = 1f;
            return this;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> _all = new List<Coroutine>();
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        MonoBehaviour _owner;
        IEnumerator _root;
        internal bool _done;
        Func<bool> _until;
        int _phase, _frame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner._gameObject._isAsset || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _root = routine };
            c._stack.Push(routine);
            _all.Add(c);
            c.Step();
            return c;
        }

        internal void Stop() => _done = true;

        internal static void StopAll(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in _all)
                if (ReferenceEquals(c._owner, owner) && (routine == null || ReferenceEquals(c._root, routine))) c._done = true;
        }

        // Runs until the next yield; a nested IEnumerator runs at once inside the same coroutine,
        // so stopping the coroutine ends every enumerator it is waiting on.
        void Step()
        {
            while (!_done)
            {
                var e = _stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    _done = true;
                    return;
                }
                if (_done) return;
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) _done = true;
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _frame = Time.frameCount;
                _phase = y is WaitForEndOfFrame ? 1 : y is WaitForFixedUpdate ? 2 : 0;
                switch (y)
                {
                    case WaitForSeconds w:
                        double end = Time._time + w._seconds - 1e-6;
                        _until = () => Time._time >= end;
                        break;
                    case Coroutine c: _until = () => c._done; break;
                    case AsyncOperation op: _until = () => op.isDone; break;
                    default: _until = null; break;
                }
                return;
            }
        }

        // phase 0: after Update; 1: end of frame; 2: after FixedUpdate.
        internal static void Run(int phase)
        {
            // Run itself never checks whether the owner is still active or destroyed, whereas in
            // Unity deactivating or destroying the owner's GameObject ends its coroutines.
            foreach (var c in _all.ToArray())
            {
                if (c._done || c._phase != phase || (phase != 1 && c._frame >= Time.frameCount)) continue;
                if (c._until != null && !c._until()) continue;
                c.Step();
            }
            _all.RemoveAll(c => c._done);
        }
    }
}
