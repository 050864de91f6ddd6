// Stand-in for Vuforia's image targets: the ImageTarget trackable and its (abstract) behaviour on a scene object.
using UnityEngine;

namespace Vuforia
{
    public enum ImageTargetType { PREDEFINED, USER_DEFINED }

    public interface ObjectTarget : Trackable
    {
        bool StartExtendedTracking();
        bool StopExtendedTracking();
    }
    public interface ImageTarget : ObjectTarget
    {
    }

    /// <summary>One image target known to the tracker: a name, an ID, a size (width, height in scene units).</summary>
    internal sealed class ImageTargetImpl : ImageTarget
    {
        static int nextId = 1;
        public ImageTargetImpl(string name, Vector2 size, ImageTargetType type) { Name = name; Size = size; ID = nextId++; ImageTargetType = type; }
        public string Name { get; private set; }
        public int ID { get; private set; }
        public Vector2 Size;
        public ImageTargetType ImageTargetType { get; private set; }
        public bool ExtendedTracking { get; private set; }
        public bool StartExtendedTracking() { ExtendedTracking = true; return true; }
        public bool StopExtendedTracking() { ExtendedTracking = false; return true; }
    }

    public abstract class ImageTargetAbstractBehaviour : DataSetTrackableBehaviour
    {
        [SerializeField] protected float mAspectRatio = 1;
        [SerializeField] protected float mWidth = 1;
        [SerializeField] protected float mHeight = 1;
        [SerializeField] protected ImageTargetType mImageTargetType = ImageTargetType.PREDEFINED;
        ImageTargetImpl target;

        /// <summary>The target this behaviour tracks; a behaviour placed in a scene without a dataset gets one of its own name and size.</summary>
        public ImageTarget ImageTarget
        {
            get { if (target == null) target = new ImageTargetImpl(mTrackableName, GetSize(), mImageTargetType); return target; }
        }
        public override Trackable Trackable { get { return ImageTarget; } }

        /// <summary>The target's size in scene units: the dataset's size, else the scene's serialized width/height.</summary>
        public Vector2 GetSize()
        {
            if (target != null) return target.Size;
            float h = mHeight > 0 ? mHeight : mWidth * mAspectRatio;
            return new Vector2(mWidth, h);
        }

        /// <summary>A dataset binds this behaviour to one of its targets.</summary>
        internal void Bind(ImageTargetImpl t, string dataSetPath)
        {
            target = t; SetTrackableName(t.Name); SetDataSetPath(dataSetPath);
            mImageTargetType = t.ImageTargetType; mWidth = t.Size.x; mHeight = t.Size.y;
            mAspectRatio = t.Size.x > 0 ? t.Size.y / t.Size.x : 1;
        }
    }

    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour { }
}
