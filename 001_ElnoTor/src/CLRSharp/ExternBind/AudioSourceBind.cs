/*
 * Exposes a Unity AudioSource component to interpreted script code. Each member forwards one call
 * or property access to the AudioSource held in _this by the BindClass<AudioSource> base.
 * Playback, scheduling and sample-reading methods call _this directly. Members inherited from
 * Component, Behaviour and UnityEngine.Object go through explicit upcasts. Every member
 * dereferences _this and adds no checks, caching or state, so ranges, defaults and failures are
 * those of the wrapped AudioSource.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CLRSharp;
using UnityEngine.Audio;

namespace CLRSharp.ExternBind
{
	public	class AudioSourceBind : BindClass<AudioSource>
	{
		/// <summary>
		/// Takes no arguments and sets nothing itself; the wrapper declares no fields, so its
		/// AudioSource comes only from the base class.
		/// </summary>
		public AudioSourceBind():base(){}
		/// <summary>
		/// The UInt64 overload passes delay straight to AudioSource.Play(ulong); it is separate
		/// from PlayDelayed below, which takes a float.
		/// </summary>
		public void Play(System.UInt64 delay)
		{
			_this.Play(delay);
		}
		public void Play()
		{
			_this.Play();
		}
		/// <summary>
		/// PlayDelayed takes its delay as a float, while PlayScheduled and the SetScheduled methods
		/// take double times. Each is forwarded without conversion, so no precision is lost here.
		/// </summary>
		public void PlayDelayed(float delay)
		{
			_this.PlayDelayed(delay);
		}
		public void PlayScheduled(System.Double time)
		{
			_this.PlayScheduled(time);
		}
		/// <summary>
		/// Setting the start and end times only forwards to Unity; the wrapper does not track
		/// whether PlayScheduled was called first.
		/// </summary>
		public void SetScheduledStartTime(System.Double time)
		{
			_this.SetScheduledStartTime(time);
		}
		public void SetScheduledEndTime(System.Double time)
		{
			_this.SetScheduledEndTime(time);
		}
		public void Stop()
		{
			_this.Stop();
		}
		public void Pause()
		{
			_this.Pause();
		}
		public void UnPause()
		{
			_this.UnPause();
		}
		/// <summary>
		/// The two-argument overload passes volumeScale along with the clip, while the one-argument
		/// overload leaves the scale to Unity. Neither assigns the clip property.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			_this.PlayOneShot(clip, volumeScale);
		}
		public void PlayOneShot(AudioClip clip)
		{
			_this.PlayOneShot(clip);
		}
		/// <summary>
		/// Both sample readers fill the caller's samples array in place and return nothing. Array
		/// length and channel index are not checked here, so any limits are Unity's.
		/// </summary>
		public void GetOutputData(float[] samples, System.Int32 channel)
		{
			_this.GetOutputData(samples, channel);
		}
		public void GetSpectrumData(float[] samples, System.Int32 channel, FFTWindow window)
		{
			_this.GetSpectrumData(samples, channel, window);
		}
		/// <summary>
		/// From here on, members declared on Component are reached by casting _this up to
		/// Component. This upcast always succeeds for an AudioSource and only names the declaring
		/// type.
		/// </summary>
		public Component GetComponent(Type type)
		{
			return ((Component)_this).GetComponent(type);
		}
		public T GetComponent<T>()
		{
			return ((Component)_this).GetComponent<T>();
		}
		public Component GetComponent(System.String type)
		{
			return ((Component)_this).GetComponent(type);
		}
		public Component GetComponentInChildren(Type t)
		{
			return ((Component)_this).GetComponentInChildren(t);
		}
		public T GetComponentInChildren<T>()
		{
			return ((Component)_this).GetComponentInChildren<T>();
		}
		public Component[] GetComponentsInChildren(Type t)
		{
			return ((Component)_this).GetComponentsInChildren(t);
		}
		public Component[] GetComponentsInChildren(Type t, System.Boolean includeInactive)
		{
			return ((Component)_this).GetComponentsInChildren(t, includeInactive);
		}
		public T[] GetComponentsInChildren<T>(System.Boolean includeInactive)
		{
			return ((Component)_this).GetComponentsInChildren<T>(includeInactive);
		}
		/// <summary>
		/// List-taking overloads write their results into the caller's list rather than returning a
		/// new array; the caller owns that list.
		/// </summary>
		public void GetComponentsInChildren<T>(System.Boolean includeInactive, List<T> result)
		{
			((Component)_this).GetComponentsInChildren<T>(includeInactive, result);
		}
		public T[] GetComponentsInChildren<T>()
		{
			return ((Component)_this).GetComponentsInChildren<T>();
		}
		public void GetComponentsInChildren<T>(List<T> results)
		{
			((Component)_this).GetComponentsInChildren<T>(results);
		}
		public Component GetComponentInParent(Type t)
		{
			return ((Component)_this).GetComponentInParent(t);
		}
		public T GetComponentInParent<T>()
		{
			return ((Component)_this).GetComponentInParent<T>();
		}
		public Component[] GetComponentsInParent(Type t)
		{
			return ((Component)_this).GetComponentsInParent(t);
		}
		public Component[] GetComponentsInParent(Type t, System.Boolean includeInactive)
		{
			return ((Component)_this).GetComponentsInParent(t, includeInactive);
		}
		public T[] GetComponentsInParent<T>(System.Boolean includeInactive)
		{
			return ((Component)_this).GetComponentsInParent<T>(includeInactive);
		}
		public void GetComponentsInParent<T>(System.Boolean includeInactive, List<T> results)
		{
			((Component)_this).GetComponentsInParent<T>(includeInactive, results);
		}
		public T[] GetComponentsInParent<T>()
		{
			return ((Component)_this).GetComponentsInParent<T>();
		}
		public Component[] GetComponents(Type type)
		{
			return ((Component)_this).GetComponents(type);
		}
		public void GetComponents(Type type, List<Component> results)
		{
			((Component)_this).GetComponents(type, results);
		}
		public void GetComponents<T>(List<T> results)
		{
			((Component)_this).GetComponents<T>(results);
		}
		public T[] GetComponents<T>()
		{
			return ((Component)_this).GetComponents<T>();
		}
		public System.Boolean CompareTag(System.String tag)
		{
			return ((Component)_this).CompareTag(tag);
		}
		public void SendMessageUpwards(System.String methodName, object value, SendMessageOptions options)
		{
			((Component)_this).SendMessageUpwards(methodName, value, options);
		}
		public void SendMessageUpwards(System.String methodName, object value)
		{
			((Component)_this).SendMessageUpwards(methodName, value);
		}
		public void SendMessageUpwards(System.String methodName)
		{
			((Component)_this).SendMessageUpwards(methodName);
		}
		public void SendMessageUpwards(System.String methodName, SendMessageOptions options)
		{
			((Component)_this).SendMessageUpwards(methodName, options);
		}
		/// <summary>
		/// SendMessage targets this GameObject only, SendMessageUpwards also reaches its ancestors,
		/// and BroadcastMessage reaches its children. All arguments pass through untouched.
		/// </summary>
		public void SendMessage(System.String methodName, object value, SendMessageOptions options)
		{
			((Component)_this).SendMessage(methodName, value, options);
		}
		public void SendMessage(System.String methodName, object value)
		{
			((Component)_this).SendMessage(methodName, value);
		}
		public void SendMessage(System.String methodName)
		{
			((Component)_this).SendMessage(methodName);
		}
		public void SendMessage(System.String methodName, SendMessageOptions options)
		{
			((Component)_this).SendMessage(methodName, options);
		}
		public void BroadcastMessage(System.String methodName, object parameter, SendMessageOptions options)
		{
			((Component)_this).BroadcastMessage(methodName, parameter, options);
		}
		public void BroadcastMessage(System.String methodName, object parameter)
		{
			((Component)_this).BroadcastMessage(methodName, parameter);
		}
		public void BroadcastMessage(System.String methodName)
		{
			((Component)_this).BroadcastMessage(methodName);
		}
		public void BroadcastMessage(System.String methodName, SendMessageOptions options)
		{
			((Component)_this).BroadcastMessage(methodName, options);
		}
		/// <summary>
		/// ToString, Equals and GetHashCode delegate to the wrapped object, so a bind prints,
		/// compares and hashes as its AudioSource does. The argument o is not unwrapped.
		/// </summary>
		public override System.String ToString()
		{
			return ((UnityEngine.Object)_this).ToString();
		}
		public override System.Boolean Equals(System.Object o)
		{
			return ((UnityEngine.Object)_this).Equals(o);
		}
		public override System.Int32 GetHashCode()
		{
			return ((UnityEngine.Object)_this).GetHashCode();
		}
		public System.Int32 GetInstanceID()
		{
			return ((UnityEngine.Object)_this).GetInstanceID();
		}
		/// <summary>
		/// Settable properties read and write the live component on every access, with nothing
		/// cached. volume and pitch are forwarded unclamped, so any clamping happens inside Unity.
		/// </summary>
		public float volume
		{
			get { return _this.volume; }
			set { _this.volume=value; }
		}
		public float pitch
		{
			get { return _this.pitch; }
			set { _this.pitch=value; }
		}
		/// <summary>
		/// time is in seconds and timeSamples is in samples; both address the playback position of
		/// the same component.
		/// </summary>
		public float time
		{
			get { return _this.time; }
			set { _this.time=value; }
		}
		public int timeSamples
		{
			get { return _this.timeSamples; }
			set { _this.timeSamples=value; }
		}
		public AudioClip clip
		{
			get { return _this.clip; }
			set { _this.clip=value; }
		}
		/// <summary>
		/// Routes output to a mixer group; the assigned value, null included, passes straight
		/// through to Unity.
		/// </summary>
		public AudioMixerGroup outputAudioMixerGroup
		{
			get { return _this.outputAudioMixerGroup; }
			set { _this.outputAudioMixerGroup=value; }
		}
		public System.Boolean isPlaying
		{
			get { return _this.isPlaying; }
		}
		public System.Boolean loop
		{
			get { return _this.loop; }
			set { _this.loop=value; }
		}
		public System.Boolean ignoreListenerVolume
		{
			get { return _this.ignoreListenerVolume; }
			set { _this.ignoreListenerVolume=value; }
		}
		public System.Boolean playOnAwake
		{
			get { return _this.playOnAwake; }
			set { _this.playOnAwake=value; }
		}
		public System.Boolean ignoreListenerPause
		{
			get { return _this.ignoreListenerPause; }
			set { _this.ignoreListenerPause=value; }
		}
		public AudioVelocityUpdateMode velocityUpdateMode
		{
			get { return _this.velocityUpdateMode; }
			set { _this.velocityUpdateMode=value; }
		}
		/// <summary>
		/// panStereo, spatialBlend and reverbZoneMix are plain floats here, and the wrapper applies
		/// no range of its own.
		/// </summary>
		public float panStereo
		{
			get { return _this.panStereo; }
			set { _this.panStereo=value; }
		}
		public float spatialBlend
		{
			get { return _this.spatialBlend; }
			set { _this.spatialBlend=value; }
		}
		public float reverbZoneMix
		{
			get { return _this.reverbZoneMix; }
			set { _this.reverbZoneMix=value; }
		}
		public System.Boolean bypassEffects
		{
			get { return _this.bypassEffects; }
			set { _this.bypassEffects=value; }
		}
		public System.Boolean bypassListenerEffects
		{
			get { return _this.bypassListenerEffects; }
			set { _this.bypassListenerEffects=value; }
		}
		public System.Boolean bypassReverbZones
		{
			get { return _this.bypassReverbZones; }
			set { _this.bypassReverbZones=value; }
		}
		public float dopplerLevel
		{
			get { return _this.dopplerLevel; }
			set { _this.dopplerLevel=value; }
		}
		public float spread
		{
			get { return _this.spread; }
			set { _this.spread=value; }
		}
		public int priority
		{
			get { return _this.priority; }
			set { _this.priority=value; }
		}
		public System.Boolean mute
		{
			get { return _this.mute; }
			set { _this.mute=value; }
		}
		/// <summary>
		/// minDistance, maxDistance and rolloffMode are forwarded independently; the wrapper does
		/// not check that minDistance stays below maxDistance.
		/// </summary>
		public float minDistance
		{
			get { return _this.minDistance; }
			set { _this.minDistance=value; }
		}
		public float maxDistance
		{
			get { return _this.maxDistance; }
			set { _this.maxDistance=value; }
		}
		public AudioRolloffMode rolloffMode
		{
			get { return _this.rolloffMode; }
			set { _this.rolloffMode=value; }
		}
		/// <summary>
		/// enabled and isActiveAndEnabled come from Behaviour; only enabled is writable through
		/// this wrapper.
		/// </summary>
		public System.Boolean enabled
		{
			get { return ((Behaviour)_this).enabled; }
			set { ((Behaviour)_this).enabled=value; }
		}
		public System.Boolean isActiveAndEnabled
		{
			get { return ((Behaviour)_this).isActiveAndEnabled; }
		}
		/// <summary>
		/// transform and gameObject are read-only here, while tag below is writable through
		/// Component.
		/// </summary>
		public Transform transform
		{
			get { return ((Component)_this).transform; }
		}
		public GameObject gameObject
		{
			get { return ((Component)_this).gameObject; }
		}
		public System.String tag
		{
			get { return ((Component)_this).tag; }
			set { ((Component)_this).tag=value; }
		}
		/// <summary>
		/// name and hideFlags belong to UnityEngine.Object, so the cast selects that level;
		/// renaming here renames the underlying object.
		/// </summary>
		public System.String name
		{
			get { return ((UnityEngine.Object)_this).name; }
			set { ((UnityEngine.Object)_this).name=value; }
		}
		public HideFlags hideFlags
		{
			get { return ((UnityEngine.Object)_this).hideFlags; }
			set { ((UnityEngine.Object)_this).hideFlags=value; }
		}
	}
}
