namespace Assets.PriveDorLib.Tool
{
	public partial class SubjectNotify
	{
		/// <summary>
		/// What every IObserver&lt;T&gt; is, so observers of all sender types share one store.
		/// </summary>
		public interface IObserverBase
		{
		}
	}
}
