// Stand-in for the engine's Animator and its controller data: a played state runs for its clip's
// length (1 s when the controller has no such clip) in scaled time and then stays at its end;
// events on a clip call their method on the GameObject (SendMessage) when the clip passes them.
// Parameters (SetBool, SetTrigger) are kept; the controller data has no transitions.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public float floatParameter;
    }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>The controller asset: its clips, one per state of the same name.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash;
        public int shortNameHash;
        public float normalizedTime;
        public float length;
        public bool IsName(string name) => name == stateName || name == "Base Layer." + stateName;
    }

    public sealed class Animator : Behaviour, IEngineTick
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string state;
        private float stateTime;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                names[h] = name;
                return h;
            }
        }

        private AnimationClip Clip(string stateName) =>
            runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);

        /// <summary>
        /// Before the first Play, the state is the controller's first clip, whereas Unity starts in
        /// the controller's default state.
        /// </summary>
        private string CurrentState => state ?? runtimeAnimatorController?.animationClips.FirstOrDefault()?.name ?? "";

        /// <summary>
        /// The layer argument is ignored here; Unity plays the state on that layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            state = stateName;
            stateTime = normalizedTime * Length;
            FireEvents(-1f, stateTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            // Only hashes that StringToHash has already produced in this run can be found, whereas
            // Unity also finds a state by the controller's own state hashes.
            if (!names.TryGetValue(stateNameHash, out var n))
            {
                Debug.LogWarning("Animator.Play: no state with hash " + stateNameHash);
                return;
            }
            Play(n.StartsWith("Base Layer.") ? n.Substring(11) : n, layer, normalizedTime);
        }

        private float Length => Clip(CurrentState)?.length ?? 1f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string s = CurrentState;
            return new AnimatorStateInfo
            {
                stateName = s,
                fullPathHash = StringToHash("Base Layer." + s),
                shortNameHash = StringToHash(s),
                length = Length,
                normalizedTime = Length <= 0 ? 1f : stateTime / Length,
            };
        }

        /// <summary>
        /// Always false in this stub, because there are no transitions; in Unity it is true while a
        /// transition runs on the layer.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetBool(int id, bool value) => parameters[names.TryGetValue(id, out var n) ? n : id.ToString()] = value;
        public void SetTrigger(string name) => parameters[name] = "trigger";

        /// <summary>The parameters as set, for the host's `show`.</summary>
        public IEnumerable<KeyValuePair<string, object>> Parameters => parameters;

        void IEngineTick.Tick(float deltaTime, float unscaledDeltaTime)
        {
            float before = stateTime;
            stateTime += deltaTime * speed;
            FireEvents(before, stateTime);
        }

        private void FireEvents(float from, float to)
        {
            var clip = Clip(CurrentState);
            if (clip == null) return;
            foreach (var e in clip.events.Where(e => e.time > from && e.time <= to).ToList())
                gameObject.SendMessage(e.functionName, e.floatParameter, SendMessageOptions.DontRequireReceiver);
        }
    }
}
