using System;
using UnityEngine;

namespace CLRSharp.ExternBind
{
    /// <summary>
    /// Script-facing wrapper around a Rigidbody, in the form ElnoTor/zpTest/TestScript writes: every
    /// public instance method and property forwards to the wrapped instance _this.
    /// </summary>
    public class RigidbodyBind: BindClass<UnityEngine.Rigidbody> {
public void AddForce(UnityEngine.Vector3 f){ _this.AddForce(f);}
public void AddForce(UnityEngine.Vector3 f,UnityEngine.ForceMode m){ _this.AddForce(f,m);}
public void AddForce(System.Single x,System.Single y,System.Single z){ _this.AddForce(x,y,z);}
public void AddRelativeForce(UnityEngine.Vector3 f){ _this.AddRelativeForce(f);}
public void AddRelativeForce(UnityEngine.Vector3 f,UnityEngine.ForceMode m){ _this.AddRelativeForce(f,m);}
public void AddTorque(UnityEngine.Vector3 t){ _this.AddTorque(t);}
public void AddTorque(UnityEngine.Vector3 t,UnityEngine.ForceMode m){ _this.AddTorque(t,m);}
public void AddExplosionForce(System.Single f,UnityEngine.Vector3 p,System.Single r){ _this.AddExplosionForce(f,p,r);}
public void MovePosition(UnityEngine.Vector3 p){ _this.MovePosition(p);}
public void MoveRotation(UnityEngine.Quaternion r){ _this.MoveRotation(r);}
public void Sleep(){ _this.Sleep();}
public void WakeUp(){ _this.WakeUp();}
public Boolean IsSleeping(){return _this.IsSleeping();}
public Boolean CompareTag(System.String t){return _this.CompareTag(t);}
public Component GetComponent(System.Type type){return _this.GetComponent(type);}
public T GetComponent<T>(){return _this.GetComponent<T>();}
public Component GetComponent(System.String type){return _this.GetComponent(type);}
public Component[] GetComponents(System.Type type){return _this.GetComponents(type);}
public T[] GetComponents<T>(){return _this.GetComponents<T>();}
public void GetComponents<T>(System.Collections.Generic.List<T> r){ _this.GetComponents<T>(r);}
public Component GetComponentInChildren(System.Type type){return _this.GetComponentInChildren(type);}
public Component GetComponentInChildren(System.Type type,System.Boolean includeInactive){return _this.GetComponentInChildren(type,includeInactive);}
public T GetComponentInChildren<T>(){return _this.GetComponentInChildren<T>();}
public T GetComponentInChildren<T>(System.Boolean includeInactive){return _this.GetComponentInChildren<T>(includeInactive);}
public Component[] GetComponentsInChildren(System.Type type){return _this.GetComponentsInChildren(type);}
public Component[] GetComponentsInChildren(System.Type type,System.Boolean includeInactive){return _this.GetComponentsInChildren(type,includeInactive);}
public T[] GetComponentsInChildren<T>(){return _this.GetComponentsInChildren<T>();}
public T[] GetComponentsInChildren<T>(System.Boolean includeInactive){return _this.GetComponentsInChildren<T>(includeInactive);}
public void GetComponentsInChildren<T>(System.Boolean includeInactive,System.Collections.Generic.List<T> r){ _this.GetComponentsInChildren<T>(includeInactive,r);}
public Component GetComponentInParent(System.Type type){return _this.GetComponentInParent(type);}
public T GetComponentInParent<T>(){return _this.GetComponentInParent<T>();}
public Component[] GetComponentsInParent(System.Type type){return _this.GetComponentsInParent(type);}
public T[] GetComponentsInParent<T>(){return _this.GetComponentsInParent<T>();}
public T[] GetComponentsInParent<T>(System.Boolean includeInactive){return _this.GetComponentsInParent<T>(includeInactive);}
public void SendMessage(System.String m){ _this.SendMessage(m);}
public void SendMessage(System.String m,System.Object v){ _this.SendMessage(m,v);}
public void SendMessage(System.String m,UnityEngine.SendMessageOptions o){ _this.SendMessage(m,o);}
public void SendMessage(System.String m,System.Object v,UnityEngine.SendMessageOptions o){ _this.SendMessage(m,v,o);}
public void SendMessageUpwards(System.String m,System.Object v,UnityEngine.SendMessageOptions o){ _this.SendMessageUpwards(m,v,o);}
public void BroadcastMessage(System.String m){ _this.BroadcastMessage(m);}
public void BroadcastMessage(System.String m,System.Object v){ _this.BroadcastMessage(m,v);}
public void BroadcastMessage(System.String m,System.Object v,UnityEngine.SendMessageOptions o){ _this.BroadcastMessage(m,v,o);}
public void BroadcastMessage(System.String m,UnityEngine.SendMessageOptions o){ _this.BroadcastMessage(m,o);}
public Int32 GetInstanceID(){return _this.GetInstanceID();}
public Int32 GetHashCode(){return _this.GetHashCode();}
public Boolean Equals(System.Object o){return _this.Equals(o);}
public String ToString(){return _this.ToString();}
public Type GetType(){return _this.GetType();}
public UnityEngine.Vector3 velocity{get {return _this.velocity;}set {_this.velocity = value;}}
public UnityEngine.Vector3 angularVelocity{get {return _this.angularVelocity;}set {_this.angularVelocity = value;}}
public System.Single mass{get {return _this.mass;}set {_this.mass = value;}}
public System.Single drag{get {return _this.drag;}set {_this.drag = value;}}
public System.Single angularDrag{get {return _this.angularDrag;}set {_this.angularDrag = value;}}
public System.Boolean useGravity{get {return _this.useGravity;}set {_this.useGravity = value;}}
public System.Boolean isKinematic{get {return _this.isKinematic;}set {_this.isKinematic = value;}}
public System.Boolean freezeRotation{get {return _this.freezeRotation;}set {_this.freezeRotation = value;}}
public UnityEngine.RigidbodyConstraints constraints{get {return _this.constraints;}set {_this.constraints = value;}}
public UnityEngine.CollisionDetectionMode collisionDetectionMode{get {return _this.collisionDetectionMode;}set {_this.collisionDetectionMode = value;}}
public UnityEngine.Vector3 position{get {return _this.position;}set {_this.position = value;}}
public UnityEngine.Quaternion rotation{get {return _this.rotation;}set {_this.rotation = value;}}
public UnityEngine.GameObject gameObject{get {return _this.gameObject;}}
public UnityEngine.Transform transform{get {return _this.transform;}}
public System.String name{get {return _this.name;}set {_this.name = value;}}
public System.String tag{get {return _this.tag;}set {_this.tag = value;}}
public UnityEngine.Renderer renderer{get {return _this.renderer;}}
public UnityEngine.Collider collider{get {return _this.collider;}}
public UnityEngine.Animation animation{get {return _this.animation;}}
public UnityEngine.AudioSource audio{get {return _this.audio;}}
public UnityEngine.Camera camera{get {return _this.camera;}}
public UnityEngine.Rigidbody rigidbody{get {return _this.rigidbody;}}
public UnityEngine.ParticleSystem particleSystem{get {return _this.particleSystem;}}
public UnityEngine.HideFlags hideFlags{get {return _this.hideFlags;}set {_this.hideFlags = value;}}
}
}
