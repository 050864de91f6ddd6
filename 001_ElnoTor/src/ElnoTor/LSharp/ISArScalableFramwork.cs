namespace ElnoTor.LSharp
{
    /// <summary>
    /// 可变框架接口
    /// </summary>
    public interface ISArScalableFramwork
    {
        /// <summary>
        /// Version of the framework implementation, exposed as a float.
        /// </summary>
        float Verision { get; }

        /// <summary>
        /// 应用程序上下文
        /// </summary>
        SyroRen Applictaion { set; }
    }
    
}
