// Stand-in for the Unity engine: AnimationCurve (keyframes, Evaluate), used by the card UI's fades, and Vector3.SqrMagnitude.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
    }

    /// <summary>A curve through its keys, straight between them, flat before the first and after the last.</summary>
    [Serializable]
    public partial class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public int length { get { return keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }
        public WrapMode postWrapMode { get; set; }
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            Keyframe[] k = keys.OrderBy(x => x.time).ToArray();
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (time <= k[i].time) return k[i - 1].value + (k[i].value - k[i - 1].value) * (time - k[i - 1].time) / (k[i].time - k[i - 1].time);
            return k[k.Length - 1].value;
        }
    }

    public partial struct Vector3
    {
        public static float SqrMagnitude(Vector3 v) { return v.sqrMagnitude; }
    }
}
