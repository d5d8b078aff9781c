// Stand-in for the engine's render-pipeline modules (UnityEngine.Rendering, UnityEngine.Rendering.Universal):
// the per-camera settings that the plain renderer keeps.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.Rendering.Universal
{
    public enum AntialiasingMode { None, FastApproximateAntialiasing }

    public class UniversalAdditionalCameraData : Behaviour
    {
        public bool renderPostProcessing = true;
        public bool renderShadows = true;
        public AntialiasingMode antialiasing;
        public bool allowHDROutput = true;

        public void SetRenderer(int index) { }
    }
}
