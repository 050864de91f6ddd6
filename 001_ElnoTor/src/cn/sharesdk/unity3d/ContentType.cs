namespace cn.sharesdk.unity3d
{
	/// <summary>
	/// Share content type codes. The values are fixed integers, so keep them as they are; 3 is not
	/// used.
	/// </summary>
	public class ContentType
	{
		/// <summary>
		/// 自动
		/// </summary>
		public const int Auto = 0;
		/// <summary>
		/// 文本分享类型
		/// </summary>
		public const int Text = 1;
		/// <summary>
		/// 图片分享类型
		/// </summary>
		public const int Image = 2;
		/// <summary>
		/// 网页分享类型
		/// </summary>
		public const int Webpage = 4;
		/// <summary>
		/// 音乐分享类型
		/// </summary>
		public const int Music = 5;
		/// <summary>
		/// 视频分享类型
		/// </summary>
		public const int Video = 6;
		/// <summary>
		/// 应用分享类型
		/// </summary>
		public const int App = 7;
		/// <summary>
		/// 文件分享类型
		/// </summary>
		public const int File = 8;
		/// <summary>
		/// 表情分享类型
		/// </summary>
		public const int Emoji = 9;
	}
}
