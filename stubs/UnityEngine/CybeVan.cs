// Stand-in for the Unity engine members that the 002_CybeVan scripts call beyond the rest of this
// stand-in: animation events on clips, GL's projection conversion, a renderer's matrix and matrix
// material properties.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A call that a clip makes at a time in its playback.</summary>
    public sealed partial class AnimationEvent
    {
        public float time { get; set; }
    }

    public partial class AnimationClip
    {
        /// <summary>The clip's events, in the order the bundle states them.</summary>
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public static partial class GL
    {
        /// <summary>The projection as the graphics device takes it; with no device here (OpenGL's
        /// conventions) that is the projection itself.</summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    public partial class Renderer
    {
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
    }

    public partial class Material
    {
        public void SetMatrix(string name, Matrix4x4 value) { props[name] = value; }
    }
}
