namespace Assets.PriveDorLib.Tool
{
	public partial class SubjectNotify
	{
		/// <summary>
		/// Tells the observers of T that something happened, with no sender and no argument.
		/// </summary>
		public void Notify<T>()
		{
			Notify<T>(default(T), null);
		}
	}
}
