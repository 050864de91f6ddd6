using System.Collections.Generic;
using ElnoTor.Sensor.ImageSensor;

namespace ElnoTor.Sensor
{
    /// <summary>
    /// What a sensor knows of a found or lost target: named values (e.g. "Id") and, for an image
    /// sensor, the image track itself.
    /// </summary>
    public class SArMetaInf : Dictionary<string, string>
    {
        public ISArImageTrack Image { get; set; }
    }
}
