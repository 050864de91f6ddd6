/*
 * Holds names, two audio clips and their volumes set in the inspector, and exposes them read-only
 * through ICuckooDataChild; nothing here changes them at run time.
 */
using UnityEngine;
using Assets.ZalroVanLib.Interface;

namespace Assets.ZalroVanLib.Controler
{
	[AddComponentMenu("CybeVan/UiData")]
	public class UiDataControl : MonoBehaviour,ICuckooDataChild
	{
		[SerializeField]
		private string chName;
		[SerializeField]
		private string cnPyName;
		[SerializeField]
		private string enName;
		[SerializeField]
		private AudioClip chClip;
		[SerializeField]
		private AudioClip enClip;
		[SerializeField]
		private float chMusicVolume=1;
		[SerializeField]
		private float enMusicVolume=1;
		/// <summary>
		/// The clip properties are not part of the interface, so callers need a UiDataControl
		/// reference to reach them.
		/// </summary>
		public AudioClip ChMusic
		{
			get{
				return chClip;
			}
		}
		public AudioClip EnMusic
		{
			get{
				return enClip;
			}
		}
		#region ICuckooDataChild implementation

		public string ChName {
			get {
				return chName;
			}
		}

		public string EnName {
			get {
				return enName;
			}
		}

		public string ChPyName {
			get {
				return cnPyName;
			}
		}

		/// <summary>
		/// Both intro texts always return null, so callers must handle a missing text.
		/// </summary>
		public string ChIntroText {
			get {
				return null;
			}
		}

		public string EnIntroText {
			get {
				return null;
			}
		}

		public float ChVolume {
			get {
				return chMusicVolume;
			}
		}

		public float EnVolume {
			get {
				return enMusicVolume;
			}
		}

		#endregion
	}
}
