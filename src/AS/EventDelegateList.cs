using System;
using System.Collections.Generic;

namespace AS
{
    /// <summary>
    /// Inspector event list: the handlers run in order, skipping those whose Unity target was
    /// destroyed.
    /// </summary>
    [Serializable]
    public class EventDelegateList
    {
        private List<Action> _eventList = new List<Action>();

        public void Add(Action action)
        {
            _eventList.Add(action);
        }

        public void Execute()
        {
            // A copy, so a handler may change the list.
            foreach (Action action in _eventList.ToArray())
            {
                action.ValidInvoke();
            }
        }
    }
}
