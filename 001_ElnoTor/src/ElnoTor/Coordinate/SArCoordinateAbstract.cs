using UnityEngine;

namespace ElnoTor.Coordinate
{
    /// <summary>
    /// The app's user coordinate system: Init binds it to the app and its sensor, conversions go
    /// between Unity world, user coordinates and the screen, and the frame is updated every frame.
    /// </summary>
    public abstract class SArCoordinateAbstract : SArBaseAbstract
    {
        protected SyroRen application;

        public abstract void Init(SyroRen application);

        public abstract Vector3 GetUserCoordinatePosition(Vector3 UnityPosition);

        public abstract Vector3 GetUnityCoordinatePosition(Vector3 UserPosition);

        public abstract Vector3 RotationRoundUnityWroldlPosition(Vector3 UnityPosition, Vector3 axis, float angle);

        public abstract Vector3 ScreenToCoordintate(Vector2 position);

        public abstract Vector3 CoordintateToScreen(Vector3 position);

        public abstract void updateCoordiante();

        protected virtual void Update()
        {
            if (application != null)
            {
                updateCoordiante();
            }
        }
    }
}
