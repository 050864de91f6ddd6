/*
 * Carries the data of one input gesture (a click, drag, pinch or swipe) from the input code to
 * event listeners, and reuses instances through the shared SArCache pool. Each Create method takes
 * an instance from the pool, or builds one when the pool yields null, and then fills only its
 * gesture's fields. An explicit Dispose hands the instance back to the pool once, while the
 * finalizer only marks it disposed.
 */
namespace ElnoTor.ComponentController
{
	using ElnoTor.Core;
	using ElnoTor.Event;
	using ElnoTor.SArInput;
	using UnityEngine;

	/// <summary>
	/// 输入化参数
	/// </summary>
	public class SArInputEventArg : System.IDisposable, IDisposableEx, ISArEventArg
	{
		/// <summary>
		/// Stops the same instance from being returned to the pool twice;
		/// IDisposableEx.ReSetDisposable clears it again.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// Private, so instances come only from the Create methods below.
		/// </summary>
		private SArInputEventArg() { }

		void IDisposableEx.ReSetDisposable()
		{
			this.disposed = false;
		}

		/// <summary>
		/// 点击的游戏物体
		/// </summary>
		public GameObject ClickGameObject { get; private set; }

		/// <summary>
		/// 拖拽到的游戏物体
		/// </summary>
		public GameObject DragGameObject { get; private set; }

		/// <summary>
		/// 开始点击的二维位置
		/// </summary>
		public Vector2 StartPosition { get; private set; }

		/// <summary>
		/// 结束点击的二维位置
		/// </summary>
		public Vector2 EndPosition { get; private set; }

		/// <summary>
		/// 点击位置
		/// </summary>
		public Vector2 ClickPosition { get; private set; }

		/// <summary>
		/// 滑动方向
		/// </summary>
		public SArStandInput.SwipeDriection SwipeDirection { get; private set; }

		/// <summary>
		/// 缩放距离
		/// </summary>
		public float Distance { get; private set; }

		/// <summary>
		/// 发送对象
		/// </summary>
		public GameObject Sender { get; private set; }


		public static SArInputEventArg CreateWithClick(GameObject sender, GameObject clickObject, Vector2 position)
		{
			// Only the click fields and the sender are set here, so a reused instance keeps any
			// drag, pinch or swipe values from its previous use.
			var arg = SArCache<SArInputEventArg>.Get() ?? new SArInputEventArg();
			arg.ClickGameObject = clickObject;
			arg.ClickPosition = position;
			arg.Sender = sender;
			return arg;
		}

		public static SArInputEventArg CreateWithDrag(GameObject sender, GameObject dragGameObject,
					Vector2 start, Vector2 end)
		{
			var arg = SArCache<SArInputEventArg>.Get() ?? new SArInputEventArg();
			arg.DragGameObject = dragGameObject;
			arg.StartPosition = start;
			arg.EndPosition = end;
			arg.Sender = sender;
			return arg;
		}

		public static SArInputEventArg CreateWithPinch(GameObject sender, float distance)
		{
			var arg = SArCache<SArInputEventArg>.Get() ?? new SArInputEventArg();
			arg.Distance = distance;
			arg.Sender = sender;
			return arg;
		}

		public static SArInputEventArg CreateWithSwipe(GameObject sender, SArStandInput.SwipeDriection d,
				Vector2 start, Vector2 end)
		{
			var arg = SArCache<SArInputEventArg>.Get() ?? new SArInputEventArg();
			arg.SwipeDirection = d;
			arg.StartPosition = start;
			arg.EndPosition = end;
			arg.Sender = sender;
			return arg;
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				// Only an explicit Dispose pools the instance; on the finalizer path disposing is
				// false and the object is left to the collector.
				if (disposing)
				{
					SArCache<SArInputEventArg>.Set(this);
				}
				this.disposed = true;
			}
		}

		~SArInputEventArg()
		{
			this.Dispose(false);
		}
	}

}
