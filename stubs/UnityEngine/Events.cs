// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): runtime listeners only, so an Instantiate clone keeps its own empty event.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        List<UnityAction> _calls;
        public void AddListener(UnityAction call) => (_calls ??= new List<UnityAction>()).Add(call);
        public void Invoke() { if (_calls != null) foreach (var c in _calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> _calls;
        public void AddListener(UnityAction<T0> call) => (_calls ??= new List<UnityAction<T0>>()).Add(call);
        public void Invoke(T0 arg0) { if (_calls != null) foreach (var c in _calls.ToArray()) c(arg0); }
    }
}
