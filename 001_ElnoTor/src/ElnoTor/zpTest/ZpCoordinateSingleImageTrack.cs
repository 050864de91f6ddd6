/*
 * A coordinate component for a single image track that adds nothing of its own and keeps
 * ZpCoordinateAbstract's transform conversions.
 */
using ElnoTor;
using ElnoTor.Action;
using ElnoTor.Core;
using ElnoTor.Sensor.ImageSensor;
using UnityEngine;

namespace ElnoTor.zpTest
{
    public class ZpCoordinateSingleImageTrack : ZpCoordinateAbstract
    {

        public ZpCoordinateSingleImageTrack()
        {

        }
        private void Awake()
        {


        }

        protected override void Start()
        {
            base.Start();
        }

    }
}
