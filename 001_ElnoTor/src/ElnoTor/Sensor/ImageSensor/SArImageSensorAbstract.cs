/*
 * Declares an abstract sensor subclass that adds no members to SArSensorAbstract.
 */
using UnityEngine;
using ElnoTor.Event;
using ElnoTor.Data;

namespace ElnoTor.Sensor.ImageSensor
{
	public abstract class SArImageSensorAbstract : SArSensorAbstract
	{
	}
}
