namespace General.Sensor
{
    /// <summary>
    /// 复杂传感器
    /// </summary>
    public class ComplexSensor
    {
    }
}
