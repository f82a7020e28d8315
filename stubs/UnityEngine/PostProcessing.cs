// Stand-in for Unity's Post Processing Stack v1: the behaviour, its profile, the vignette model and GraphicsUtils.
using System;

namespace UnityEngine.PostProcessing
{
    // Sits on the camera and points at a profile asset (shared: changes to the profile reach every user of it).
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public VignetteModel vignette = new VignetteModel();
    }

    [Serializable]
    public abstract class PostProcessingModel
    {
        [SerializeField] private bool m_Enabled;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    [Serializable]
    public class VignetteModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float intensity;
            public Vector2 center;
            public float smoothness;
            public float roundness;
        }

        [SerializeField] private Settings m_Settings;

        public Settings settings { get => m_Settings; set => m_Settings = value; }
    }

    public static class GraphicsUtils
    {
        // Scene objects go the usual way; an object outside any scene (a Material, say) is destroyed at once.
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject || obj is Component) Object.Destroy(obj);
            else Object.DestroyImmediate(obj);
        }
    }
}
