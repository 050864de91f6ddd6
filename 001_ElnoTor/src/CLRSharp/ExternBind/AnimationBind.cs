/*
 * Exposes a Unity Animation component to interpreted script code through a wrapper class. Each
 * member forwards exactly one call or property access to the component held in _this by the
 * BindClass<Animation> base. Playback, queueing and clip methods call _this directly. Members
 * inherited from Component, Behaviour and UnityEngine.Object are reached through explicit upcasts.
 * No member adds checks, caching or state of its own, so every result, default and exception comes
 * from the wrapped Unity object, and every member dereferences _this.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CLRSharp;

namespace CLRSharp.ExternBind
{
	public	class AnimationBind : BindClass<Animation>
	{
		/// <summary>
		/// Takes no arguments and sets nothing itself; the wrapper declares no fields, so the
		/// Animation it acts on comes only from the base class.
		/// </summary>
		public AnimationBind():base(){}
		/// <summary>
		/// The unnamed and named overloads map one-to-one onto Animation's own Stop overloads, and
		/// the name is not validated here.
		/// </summary>
		public void Stop()
		{
			_this.Stop();
		}
		public void Stop(System.String name)
		{
			_this.Stop(name);
		}
		public void Rewind(System.String name)
		{
			_this.Rewind(name);
		}
		public void Rewind()
		{
			_this.Rewind();
		}
		public void Sample()
		{
			_this.Sample();
		}
		public System.Boolean IsPlaying(System.String name)
		{
			return _this.IsPlaying(name);
		}
		/// <summary>
		/// Play overloads return Unity's own bool result unchanged; the wrapper never substitutes a
		/// value of its own.
		/// </summary>
		public System.Boolean Play()
		{
			return _this.Play();
		}
		public System.Boolean Play(PlayMode mode)
		{
			return _this.Play(mode);
		}
		public System.Boolean Play(System.String animation, PlayMode mode)
		{
			return _this.Play(animation, mode);
		}
		public System.Boolean Play(System.String animation)
		{
			return _this.Play(animation);
		}
		/// <summary>
		/// The shorter CrossFade and Blend overloads call the matching shorter Unity overloads, so
		/// an omitted fade length, weight or mode takes Unity's default rather than a value chosen
		/// here.
		/// </summary>
		public void CrossFade(System.String animation, float fadeLength, PlayMode mode)
		{
			_this.CrossFade(animation, fadeLength, mode);
		}
		public void CrossFade(System.String animation, float fadeLength)
		{
			_this.CrossFade(animation, fadeLength);
		}
		public void CrossFade(System.String animation)
		{
			_this.CrossFade(animation);
		}
		public void Blend(System.String animation, float targetWeight, float fadeLength)
		{
			_this.Blend(animation, targetWeight, fadeLength);
		}
		public void Blend(System.String animation, float targetWeight)
		{
			_this.Blend(animation, targetWeight);
		}
		public void Blend(System.String animation)
		{
			_this.Blend(animation);
		}
		/// <summary>
		/// The queued variants hand back the AnimationState that Unity returns, so script code can
		/// adjust it; the wrapper keeps no reference to it.
		/// </summary>
		public AnimationState CrossFadeQueued(System.String animation, float fadeLength, QueueMode queue, PlayMode mode)
		{
			return _this.CrossFadeQueued(animation, fadeLength, queue, mode);
		}
		public AnimationState CrossFadeQueued(System.String animation, float fadeLength, QueueMode queue)
		{
			return _this.CrossFadeQueued(animation, fadeLength, queue);
		}
		public AnimationState CrossFadeQueued(System.String animation, float fadeLength)
		{
			return _this.CrossFadeQueued(animation, fadeLength);
		}
		public AnimationState CrossFadeQueued(System.String animation)
		{
			return _this.CrossFadeQueued(animation);
		}
		public AnimationState PlayQueued(System.String animation, QueueMode queue, PlayMode mode)
		{
			return _this.PlayQueued(animation, queue, mode);
		}
		public AnimationState PlayQueued(System.String animation, QueueMode queue)
		{
			return _this.PlayQueued(animation, queue);
		}
		public AnimationState PlayQueued(System.String animation)
		{
			return _this.PlayQueued(animation);
		}
		/// <summary>
		/// The clip registration overloads pass the frame range and loop flag straight through;
		/// firstFrame and lastFrame are not range-checked here.
		/// </summary>
		public void AddClip(AnimationClip clip, System.String newName, int firstFrame, int lastFrame, System.Boolean addLoopFrame)
		{
			_this.AddClip(clip, newName, firstFrame, lastFrame, addLoopFrame);
		}
		public void AddClip(AnimationClip clip, System.String newName)
		{
			_this.AddClip(clip, newName);
		}
		public void AddClip(AnimationClip clip, System.String newName, int firstFrame, int lastFrame)
		{
			_this.AddClip(clip, newName, firstFrame, lastFrame);
		}
		public void RemoveClip(AnimationClip clip)
		{
			_this.RemoveClip(clip);
		}
		public void RemoveClip(System.String clipName)
		{
			_this.RemoveClip(clipName);
		}
		public System.Int32 GetClipCount()
		{
			return _this.GetClipCount();
		}
		public void SyncLayer(int layer)
		{
			_this.SyncLayer(layer);
		}
		/// <summary>
		/// Returns the component's own enumerator, so script code iterates exactly what a foreach
		/// over the Animation itself would.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return _this.GetEnumerator();
		}
		public AnimationClip GetClip(System.String name)
		{
			return _this.GetClip(name);
		}
		/// <summary>
		/// From here on, members declared on Component are reached by casting _this up to
		/// Component. For an Animation this upcast always succeeds, and it only names the declaring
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
		/// <summary>
		/// The string overload looks the component up by type name instead of by Type object.
		/// </summary>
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
		/// and BroadcastMessage reaches its children. The method name, value and options are passed
		/// through untouched.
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
		/// compares and hashes as its Animation does. The argument o is passed through as given,
		/// not unwrapped.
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
		/// This hides object.GetType rather than overriding it. Only a call made through an
		/// AnimationBind-typed reference returns the wrapped object's type; a call through an
		/// object reference returns the bind class's own type.
		/// </summary>
		public Type GetType()
		{
			return ((object)_this).GetType();
		}
		/// <summary>
		/// Settable properties read and write the live component on every access. Nothing is
		/// cached, so a value set here is visible to any other holder of the same Animation.
		/// </summary>
		public AnimationClip clip
		{
			get { return _this.clip; }
			set { _this.clip=value; }
		}
		public System.Boolean playAutomatically
		{
			get { return _this.playAutomatically; }
			set { _this.playAutomatically=value; }
		}
		public WrapMode wrapMode
		{
			get { return _this.wrapMode; }
			set { _this.wrapMode=value; }
		}
		public System.Boolean isPlaying
		{
			get { return _this.isPlaying; }
		}
		/// <summary>
		/// The indexer passes the animation name to the component's own indexer and returns the
		/// resulting AnimationState.
		/// </summary>
		public AnimationState this[System.String name]
		{
			get { return _this[name]; }
		}
		public System.Boolean animatePhysics
		{
			get { return _this.animatePhysics; }
			set { _this.animatePhysics=value; }
		}
		public AnimationCullingType cullingType
		{
			get { return _this.cullingType; }
			set { _this.cullingType=value; }
		}
		public Bounds localBounds
		{
			get { return _this.localBounds; }
			set { _this.localBounds=value; }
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
