namespace CybeVan.Track
{
    /// <summary>
    /// 场景选择模式
    /// </summary>
    public enum ARSceneSelectMode
    {
        /// <summary>
        /// 第一个可激活的场景
        /// </summary>
        Normal,
        /// <summary>
        /// 随机
        /// </summary>
        Random,
        /// <summary>
        /// 按识别次数顺序轮换
        /// </summary>
        Sequence,
    }
}
