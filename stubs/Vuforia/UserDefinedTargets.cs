// Stand-in for Vuforia's user-defined targets: the image target builder, which makes a new target from the camera frame, and its behaviour.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface IUserDefinedTargetEventHandler
    {
        void OnInitialized();
        void OnFrameQualityChanged(ImageTargetBuilder.FrameQuality frameQuality);
        void OnNewTrackableSource(TrackableSource trackableSource);
    }

    /// <summary>What a built target is made from: a name, a size and the camera frame it was taken from.</summary>
    public class TrackableSource
    {
        internal TrackableSource(string name, Vector2 size, Image.Frame frame) { Name = name; Size = size; Frame = frame; }
        internal string Name { get; private set; }
        internal Vector2 Size { get; private set; }
        internal Image.Frame Frame { get; private set; }
    }

    public class ImageTargetBuilder
    {
        public enum FrameQuality { FRAME_QUALITY_NONE = -1, FRAME_QUALITY_LOW = 0, FRAME_QUALITY_MEDIUM = 1, FRAME_QUALITY_HIGH = 2 }
        internal static readonly ImageTargetBuilder Instance = new ImageTargetBuilder();
        TrackableSource built;
        public bool IsScanning { get; private set; }
        public bool StartScan() { IsScanning = true; return true; }
        public bool StopScan() { IsScanning = false; return true; }

        /// <summary>How well the camera frame would serve as a target: none without a frame, else by the spread of its brightness.</summary>
        public FrameQuality GetFrameQuality()
        {
            Image.Frame f = CameraDevice.CurrentFrame;
            if (!IsScanning || f == null || !CameraDevice.Instance.IsStarted || f.Width == 0 || f.Height == 0) return FrameQuality.FRAME_QUALITY_NONE;
            int n = f.Width * f.Height, step = System.Math.Max(1, n / 4096); double sum = 0, sq = 0; int k = 0;
            for (int i = 0; i < n; i += step) { double l = (f.Rgba[i * 4] * 299 + f.Rgba[i * 4 + 1] * 587 + f.Rgba[i * 4 + 2] * 114) / 1000.0; sum += l; sq += l * l; k++; }
            double sd = System.Math.Sqrt(System.Math.Max(0, sq / k - (sum / k) * (sum / k)));
            return sd < 8 ? FrameQuality.FRAME_QUALITY_LOW : sd < 32 ? FrameQuality.FRAME_QUALITY_MEDIUM : FrameQuality.FRAME_QUALITY_HIGH;
        }
        /// <summary>Takes the current frame as a new target of that name and width (height from the frame's aspect).</summary>
        public bool Build(string targetName, float sceneSizeWidth)
        {
            if (GetFrameQuality() == FrameQuality.FRAME_QUALITY_NONE) return false;
            Image.Frame f = CameraDevice.CurrentFrame;
            built = new TrackableSource(targetName, new Vector2(sceneSizeWidth, sceneSizeWidth * f.Height / f.Width), f);
            return true;
        }
        public TrackableSource GetTrackableSource() { TrackableSource s = built; built = null; return s; }
    }

    public abstract class UserDefinedTargetAbstractBehaviour : MonoBehaviour
    {
        public bool StartScanningAutomatically = true;
        public bool StopScanningWhenFinshedBuilding = false;
        readonly List<IUserDefinedTargetEventHandler> handlers = new List<IUserDefinedTargetEventHandler>();
        bool initialized;
        ImageTargetBuilder.FrameQuality quality = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE;
        ImageTargetBuilder Builder { get { return TrackerManager.Instance.GetTracker<ObjectTracker>().ImageTargetBuilder; } }

        public void RegisterEventHandler(IUserDefinedTargetEventHandler h)
        {
            if (handlers.Contains(h)) return;
            handlers.Add(h);
            if (initialized) h.OnInitialized();
        }
        public void StartScanning() { Builder.StartScan(); }
        public void StopScanning() { Builder.StopScan(); quality = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE; }
        public void BuildNewTarget(string targetName, float sceneSizeWidth)
        {
            if (!Builder.Build(targetName, sceneSizeWidth)) Debug.LogWarning("UserDefinedTargetBuildingBehaviour: no camera frame to build " + targetName + " from");
        }

        /// <summary>Once the camera runs: tells the handlers it is ready, then each frame the frame quality and any target built.</summary>
        void Update()
        {
            if (!initialized)
            {
                if (!CameraDevice.Instance.IsStarted) return;
                initialized = true;
                foreach (IUserDefinedTargetEventHandler h in handlers.ToArray()) h.OnInitialized();
                if (StartScanningAutomatically) StartScanning();
            }
            ImageTargetBuilder.FrameQuality q = Builder.GetFrameQuality();
            if (q != quality) { quality = q; foreach (IUserDefinedTargetEventHandler h in handlers.ToArray()) h.OnFrameQualityChanged(q); }
            TrackableSource s = Builder.GetTrackableSource();
            if (s != null)
            {
                if (StopScanningWhenFinshedBuilding) StopScanning();
                foreach (IUserDefinedTargetEventHandler h in handlers.ToArray()) h.OnNewTrackableSource(s);
            }
        }
    }

    public class UserDefinedTargetBuildingBehaviour : UserDefinedTargetAbstractBehaviour { }
}
