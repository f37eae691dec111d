// Stand-in for the engine's scene components and settings with no rendering: Light (on or off
// through enabled), Material (its main texture), Renderer (shared material, and `material`, the
// renderer's own copy made on first use), AnimationCurve (a serialized value the scripts only hold),
// RenderSettings.ambientLight, and UnityEngine.AI.NavMeshAgent (on or off through enabled).

namespace UnityEngine
{
    public class Light : Behaviour { }

    public class Material : Object
    {
        public Texture mainTexture;

        /// <summary>Not the engine's constructor (that takes a shader): a fresh material for the host.</summary>
        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private Material instance;

        /// <summary>This renderer's own material: on first use a copy of the shared one replaces it.</summary>
        public Material material
        {
            get
            {
                if (instance == null || sharedMaterial != instance)
                {
                    instance = sharedMaterial != null
                        ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }
                        : new Material();
                    sharedMaterial = instance;
                }
                return instance;
            }
        }
    }

    [System.Serializable]
    public class AnimationCurve { }

    public static class RenderSettings
    {
        public static Color ambientLight = Color.black;

        static RenderSettings()
        {
            Engine.ResetStatics += () => ambientLight = Color.black;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}
