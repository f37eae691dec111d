// Stand-in for MonsterLove's StateMachine (MonsterLove.StateMachine): a state machine over an enum
// that runs the component's methods named <State>_Enter, <State>_Update and <State>_Exit (any
// access). An Enter that returns an IEnumerator runs as a coroutine on the component. The current
// state's Update runs once a frame while the component is active and enabled.
using System.Collections;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> where T : struct, System.Enum
    {
        private readonly MonoBehaviour component;
        private bool hasState, changing;
        private readonly System.Collections.Generic.Queue<T> pending = new System.Collections.Generic.Queue<T>();

        /// <summary>The current state (the enum's first value before any ChangeState).</summary>
        public T State { get; private set; }

        private StateMachine(MonoBehaviour component)
        {
            this.component = component;
            Engine.LateTick += Tick;
        }

        public static StateMachine<T> Initialize(MonoBehaviour component) => new StateMachine<T>(component);

        /// <summary>Runs the current state's Exit, then the new state's Enter. A change asked for
        /// inside an Exit or Enter follows once the running one is done.</summary>
        public void ChangeState(T newState)
        {
            pending.Enqueue(newState);
            if (changing) return;
            changing = true;
            while (pending.Count > 0)
            {
                T next = pending.Dequeue();
                if (hasState) Engine.Call(component, State + "_Exit");
                State = next;
                hasState = true;
                if (Engine.Call(component, next + "_Enter") is IEnumerator routine)
                    component.StartCoroutine(routine);
            }
            changing = false;
        }

        private void Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (component == null)
            {
                Engine.LateTick -= Tick;
                return;
            }
            if (hasState && component.isActiveAndEnabled) Engine.Call(component, State + "_Update");
        }
    }
}
