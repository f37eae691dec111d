// Stand-in for the engine's UnityEvent and UnityAction (UnityEngine.Events). A scene's OnClick
// entries are the persistent listeners: Instantiate copies them onto the copy's objects; listeners
// added at run time stay with the original. A listener that throws is logged, and the next one runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneFor(Func<Object, Object> remap);
    }

    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> persistent = new List<UnityAction>();
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        /// <summary>What a scene saves as an OnClick entry: a method of an object (the host adds these).</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);

        public void Invoke()
        {
            foreach (var call in persistent.Concat(listeners).ToList())
            {
                if (call.Target is Object o && o == null) continue;
                try { call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal override UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = new List<UnityAction>();
            copy.persistent = persistent.Select(c => c.Target is Object o
                ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), remap(o), c.Method)
                : c).ToList();
            return copy;
        }
    }
}
