// Stand-in for the engine's timeline playback (UnityEngine.Playables): a PlayableDirector plays its
// PlayableAsset for the asset's duration in scaled time (state Playing, then Paused), keeps the
// bindings of the asset's outputs and a table of exposed references, which its playableGraph's
// resolver resolves. Tracks are not evaluated: nothing is animated or activated by a timeline.
// Also ExposedReference, PropertyName and IExposedPropertyTable (UnityEngine) and TimelineClip
// (UnityEngine.Timeline), which the Cinemachine tracks hold.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The name of an exposed property.</summary>
    public struct PropertyName
    {
        private readonly string id;

        public PropertyName(string name) { id = name ?? ""; }

        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public static bool operator ==(PropertyName a, PropertyName b) => (a.id ?? "") == (b.id ?? "");
        public static bool operator !=(PropertyName a, PropertyName b) => !(a == b);
        public override bool Equals(object o) => o is PropertyName p && p == this;
        public override int GetHashCode() => (id ?? "").GetHashCode();
        public override string ToString() => id ?? "";
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    /// <summary>A reference to a scene object, looked up by name in the table that resolves it.</summary>
    [System.Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;

        public T Resolve(IExposedPropertyTable resolver) => resolver?.GetReferenceValue(exposedName, out _) as T;
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    /// <summary>One output of a playable asset: a track's stream name and the track object (the binding key).</summary>
    public struct PlayableBinding
    {
        public string streamName { get; }
        public Object sourceObject { get; }

        /// <summary>Not an engine API (the engine makes bindings from its track types): for the host.</summary>
        public PlayableBinding(string streamName, Object sourceObject)
        {
            this.streamName = streamName;
            this.sourceObject = sourceObject;
        }
    }

    /// <summary>A timeline as the host fills it: its outputs and its length in seconds.</summary>
    public class PlayableAsset : ScriptableObject
    {
        public List<PlayableBinding> outputs { get; set; } = new List<PlayableBinding>();
        public double duration { get; set; }
    }

    public struct PlayableGraph
    {
        private readonly PlayableDirector director;

        internal PlayableGraph(PlayableDirector director) { this.director = director; }

        /// <summary>True when the director is not playing.</summary>
        public bool IsDone() => director == null || director.state != PlayState.Playing;

        public IExposedPropertyTable GetResolver() => director;
    }

    public class PlayableDirector : Behaviour, IExposedPropertyTable, IEngineTick
    {
        public PlayableAsset playableAsset;
        public double time;
        private PlayState playState = PlayState.Paused;
        private readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<PropertyName, Object> references = new Dictionary<PropertyName, Object>();

        public PlayState state => playState;
        public PlayableGraph playableGraph => new PlayableGraph(this);

        /// <summary>Starts the asset from time 0; without an asset nothing plays.</summary>
        public void Play()
        {
            if (playableAsset == null) return;
            time = 0;
            playState = PlayState.Playing;
        }

        public void SetGenericBinding(Object key, Object value)
        {
            if (!ReferenceEquals(key, null)) bindings[key] = value;
        }

        public Object GetGenericBinding(Object key) =>
            !ReferenceEquals(key, null) && bindings.TryGetValue(key, out var v) ? v : null;

        public void SetReferenceValue(PropertyName id, Object value) => references[id] = value;

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            idValid = references.TryGetValue(id, out var v);
            return v;
        }

        void IEngineTick.Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (playState != PlayState.Playing) return;
            time += deltaTime;
            if (time < playableAsset.duration) return;
            time = playableAsset.duration;
            playState = PlayState.Paused;
        }
    }
}

namespace UnityEngine.Timeline
{
    /// <summary>A clip on a track: its playable asset and the name shown for it.</summary>
    public class TimelineClip
    {
        public Object asset { get; set; }
        public string displayName { get; set; }
    }
}
