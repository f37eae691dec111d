// Stand-in for the Cinemachine camera package: CinemachineVirtualCamera (lens field of view, LookAt
// and Follow targets; no camera is driven, as nothing is rendered) and, in Cinemachine.Timeline, the
// timeline's CinemachineTrack (its clips) and CinemachineShot (the virtual camera a clip shows).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;

namespace Cinemachine
{
    [System.Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        /// <summary>A field, so the scripts can set m_Lens.FieldOfView in place.</summary>
        public LensSettings m_Lens;
        public Transform LookAt { get; set; }
        public Transform Follow { get; set; }
    }
}

namespace Cinemachine.Timeline
{
    /// <summary>A timeline track of camera shots; the host adds its clips.</summary>
    public class CinemachineTrack : ScriptableObject
    {
        public List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => clips;
    }

    /// <summary>A shot clip's asset: the virtual camera it shows, resolved through the director.</summary>
    public class CinemachineShot : ScriptableObject
    {
        public ExposedReference<CinemachineVirtualCamera> VirtualCamera;
    }
}
