/*
 * Exposes the members of a UnityEngine.Transform, plus the Component and Object members it
 * inherits, through a wrapper whose methods and properties forward straight to the Transform in
 * _this. No member adds logic, state or checks of its own. Arguments pass through unchanged and
 * results come back unchanged, including null from lookups, so each member behaves and fails
 * exactly as the Unity member it calls. Nothing is cached, so a write through the wrapper takes
 * effect on the real Transform at once, and a later read sees Unity's updated value.
 */
namespace CLRSharp.ExternBind
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::UnityEngine;

    #region BindClass

    /// <summary>
    /// Every member uses _this as its target Transform and none tests it, so it must refer to a
    /// live Transform before any member is called.
    /// </summary>
    public class TransformBind:BindClass<global::UnityEngine.Transform>
    {
	
	    public  TransformBind()
	    {
        }


        /// <summary>
        /// With no flag, Unity keeps the world position, rotation and scale and rewrites the local
        /// values. This is the same as the two-argument overload with worldPositionStays true.
        /// </summary>
        public void SetParent ( global::UnityEngine.Transform parent )
        {
            _this.SetParent ( parent );
            return;
        }

        /// <summary>
        /// With worldPositionStays false, the local values are kept, so the object moves in world
        /// space. Take an unparented child at world (1,0,0) placed under an unrotated, unscaled
        /// parent at (10,0,0). With false it ends up at world (11,0,0). With true it stays at world
        /// (1,0,0) and its localPosition becomes (-9,0,0).
        /// </summary>
        public void SetParent ( global::UnityEngine.Transform parent , bool worldPositionStays )
        {
            _this.SetParent ( parent , worldPositionStays );
            return;
        }

        /// <summary>
        /// Without a Space argument, the offset is read on the object's own axes (Space.Self). An
        /// object turned 90 degrees about y that translates by (0,0,1) moves along world +x.
        /// </summary>
        public void Translate ( global::UnityEngine.Vector3 translation )
        {
            _this.Translate ( translation );
            return;
        }

        /// <summary>
        /// Space.World applies the offset on world axes whatever the object's rotation.
        /// </summary>
        public void Translate ( global::UnityEngine.Vector3 translation , global::UnityEngine.Space relativeTo )
        {
            _this.Translate ( translation , relativeTo );
            return;
        }

        public void Translate ( float x , float y , float z )
        {
            _this.Translate ( x , y , z );
            return;
        }

        public void Translate ( float x , float y , float z , global::UnityEngine.Space relativeTo )
        {
            _this.Translate ( x , y , z , relativeTo );
            return;
        }

        /// <summary>
        /// With a Transform, the offset is read on that transform's local axes, or on world axes
        /// when relativeTo is null.
        /// </summary>
        public void Translate ( global::UnityEngine.Vector3 translation , global::UnityEngine.Transform relativeTo )
        {
            _this.Translate ( translation , relativeTo );
            return;
        }

        public void Translate ( float x , float y , float z , global::UnityEngine.Transform relativeTo )
        {
            _this.Translate ( x , y , z , relativeTo );
            return;
        }

        /// <summary>
        /// Rotate adds to the current rotation instead of setting it, so calling it every frame
        /// accumulates. Without a Space argument, the angles are applied in local space.
        /// </summary>
        public void Rotate ( global::UnityEngine.Vector3 eulerAngles )
        {
            _this.Rotate ( eulerAngles );
            return;
        }

        public void Rotate ( global::UnityEngine.Vector3 eulerAngles , global::UnityEngine.Space relativeTo )
        {
            _this.Rotate ( eulerAngles , relativeTo );
            return;
        }

        public void Rotate ( float xAngle , float yAngle , float zAngle )
        {
            _this.Rotate ( xAngle , yAngle , zAngle );
            return;
        }

        public void Rotate ( float xAngle , float yAngle , float zAngle , global::UnityEngine.Space relativeTo )
        {
            _this.Rotate ( xAngle , yAngle , zAngle , relativeTo );
            return;
        }

        /// <summary>
        /// Turns by angle degrees about the given axis. The axis is read in local space unless a
        /// Space is passed.
        /// </summary>
        public void Rotate ( global::UnityEngine.Vector3 axis , float angle )
        {
            _this.Rotate ( axis , angle );
            return;
        }

        public void Rotate ( global::UnityEngine.Vector3 axis , float angle , global::UnityEngine.Space relativeTo )
        {
            _this.Rotate ( axis , angle , relativeTo );
            return;
        }

        /// <summary>
        /// Orbits about an axis through a world point, changing both position and rotation. An
        /// object at (1,0,0) rotated 90 degrees about the y axis through the origin moves to
        /// (0,0,-1).
        /// </summary>
        public void RotateAround ( global::UnityEngine.Vector3 point , global::UnityEngine.Vector3 axis , float angle )
        {
            _this.RotateAround ( point , axis , angle );
            return;
        }

        /// <summary>
        /// Points the object's forward (+z) axis at the target. When no worldUp is given,
        /// Vector3.up is used.
        /// </summary>
        public void LookAt ( global::UnityEngine.Transform target )
        {
            _this.LookAt ( target );
            return;
        }

        public void LookAt ( global::UnityEngine.Transform target , global::UnityEngine.Vector3 worldUp )
        {
            _this.LookAt ( target , worldUp );
            return;
        }

        public void LookAt ( global::UnityEngine.Vector3 worldPosition , global::UnityEngine.Vector3 worldUp )
        {
            _this.LookAt ( worldPosition , worldUp );
            return;
        }

        public void LookAt ( global::UnityEngine.Vector3 worldPosition )
        {
            _this.LookAt ( worldPosition );
            return;
        }

        /// <summary>
        /// The three mappings differ in what they apply. Directions use rotation only,
        /// TransformVector adds scale, and TransformPoint adds scale and position. For a root
        /// object at (10,0,0) with scale 2 and no rotation, (1,0,0) maps to (1,0,0) here, to
        /// (2,0,0) through TransformVector and to (12,0,0) through TransformPoint.
        /// </summary>
        public global::UnityEngine.Vector3 TransformDirection ( global::UnityEngine.Vector3 direction )
        {
            var ____result = _this.TransformDirection ( direction );
            return ____result;
        }

        public global::UnityEngine.Vector3 TransformDirection ( float x , float y , float z )
        {
            var ____result = _this.TransformDirection ( x , y , z );
            return ____result;
        }

        /// <summary>
        /// Converts a world direction into the object's local axes, again ignoring position and
        /// scale.
        /// </summary>
        public global::UnityEngine.Vector3 InverseTransformDirection ( global::UnityEngine.Vector3 direction )
        {
            var ____result = _this.InverseTransformDirection ( direction );
            return ____result;
        }

        public global::UnityEngine.Vector3 InverseTransformDirection ( float x , float y , float z )
        {
            var ____result = _this.InverseTransformDirection ( x , y , z );
            return ____result;
        }

        public global::UnityEngine.Vector3 TransformVector ( global::UnityEngine.Vector3 vector )
        {
            var ____result = _this.TransformVector ( vector );
            return ____result;
        }

        public global::UnityEngine.Vector3 TransformVector ( float x , float y , float z )
        {
            var ____result = _this.TransformVector ( x , y , z );
            return ____result;
        }

        /// <summary>
        /// Undoes TransformVector. With scale 2, world (2,0,0) comes back as (1,0,0).
        /// </summary>
        public global::UnityEngine.Vector3 InverseTransformVector ( global::UnityEngine.Vector3 vector )
        {
            var ____result = _this.InverseTransformVector ( vector );
            return ____result;
        }

        public global::UnityEngine.Vector3 InverseTransformVector ( float x , float y , float z )
        {
            var ____result = _this.InverseTransformVector ( x , y , z );
            return ____result;
        }

        public global::UnityEngine.Vector3 TransformPoint ( global::UnityEngine.Vector3 position )
        {
            var ____result = _this.TransformPoint ( position );
            return ____result;
        }

        public global::UnityEngine.Vector3 TransformPoint ( float x , float y , float z )
        {
            var ____result = _this.TransformPoint ( x , y , z );
            return ____result;
        }

        /// <summary>
        /// Maps a world point into local space. With the same object at (10,0,0) and scale 2, world
        /// (12,0,0) maps back to (1,0,0).
        /// </summary>
        public global::UnityEngine.Vector3 InverseTransformPoint ( global::UnityEngine.Vector3 position )
        {
            var ____result = _this.InverseTransformPoint ( position );
            return ____result;
        }

        public global::UnityEngine.Vector3 InverseTransformPoint ( float x , float y , float z )
        {
            var ____result = _this.InverseTransformPoint ( x , y , z );
            return ____result;
        }

        /// <summary>
        /// Unparents all direct children at once. Each child keeps its world pose.
        /// </summary>
        public void DetachChildren ( )
        {
            _this.DetachChildren ( );
            return;
        }

        public void SetAsFirstSibling ( )
        {
            _this.SetAsFirstSibling ( );
            return;
        }

        public void SetAsLastSibling ( )
        {
            _this.SetAsLastSibling ( );
            return;
        }

        /// <summary>
        /// The index counts among children of the same parent, starting at 0. SetAsFirstSibling
        /// moves the object to 0, and SetAsLastSibling moves it to the parent's childCount - 1.
        /// </summary>
        public void SetSiblingIndex ( int index )
        {
            _this.SetSiblingIndex ( index );
            return;
        }

        public int GetSiblingIndex ( )
        {
            var ____result = _this.GetSiblingIndex ( );
            return ____result;
        }

        /// <summary>
        /// Searches direct children by name. A name containing '/' is followed as a path down the
        /// hierarchy, and null comes back when nothing matches.
        /// </summary>
        public global::UnityEngine.Transform Find ( string name )
        {
            var ____result = _this.Find ( name );
            return ____result;
        }

        public bool IsChildOf ( global::UnityEngine.Transform parent )
        {
            var ____result = _this.IsChildOf ( parent );
            return ____result;
        }

        public global::UnityEngine.Transform FindChild ( string name )
        {
            var ____result = _this.FindChild ( name );
            return ____result;
        }

        /// <summary>
        /// Yields the direct children one level deep, in sibling order, so a foreach over the
        /// wrapper's result walks the immediate hierarchy.
        /// </summary>
        public global::System.Collections.IEnumerator GetEnumerator ( )
        {
            var ____result = _this.GetEnumerator ( );
            return ____result;
        }

        /// <summary>
        /// index must lie between 0 and childCount - 1.
        /// </summary>
        public global::UnityEngine.Transform GetChild ( int index )
        {
            var ____result = _this.GetChild ( index );
            return ____result;
        }

        /// <summary>
        /// The Component cast selects the member declared on Component. A Transform is a Component,
        /// so the result is the same as a direct call. The same cast pattern runs through all the
        /// component and message members below.
        /// </summary>
        public global::UnityEngine.Component GetComponent ( global::System.Type type )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponent ( type );
            return ____result;
        }

        public T GetComponent<T> ( )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponent<T> ( );
            return ____result;
        }

        public global::UnityEngine.Component GetComponent ( string type )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponent ( type );
            return ____result;
        }

        /// <summary>
        /// Looks at this GameObject first, then searches its descendants depth-first, passing over
        /// inactive objects.
        /// </summary>
        public global::UnityEngine.Component GetComponentInChildren ( global::System.Type t )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentInChildren ( t );
            return ____result;
        }

        public T GetComponentInChildren<T> ( )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentInChildren<T> ( );
            return ____result;
        }

        public global::UnityEngine.Component[] GetComponentsInChildren ( global::System.Type t )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentsInChildren ( t );
            return ____result;
        }

        /// <summary>
        /// includeInactive true also returns components on inactive descendants, which the shorter
        /// overloads leave out.
        /// </summary>
        public global::UnityEngine.Component[] GetComponentsInChildren ( global::System.Type t , bool includeInactive )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentsInChildren ( t , includeInactive );
            return ____result;
        }

        public T[] GetComponentsInChildren<T> ( bool includeInactive )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentsInChildren<T> ( includeInactive );
            return ____result;
        }

        /// <summary>
        /// The list overloads fill the caller's list instead of returning a new array, so one list
        /// can be reused across calls.
        /// </summary>
        public void GetComponentsInChildren<T> ( bool includeInactive , global::System.Collections.Generic.List<T> result )
        {
            ((global::UnityEngine.Component)_this).GetComponentsInChildren<T> ( includeInactive , result );
            return;
        }

        public T[] GetComponentsInChildren<T> ( )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentsInChildren<T> ( );
            return ____result;
        }

        public void GetComponentsInChildren<T> ( global::System.Collections.Generic.List<T> results )
        {
            ((global::UnityEngine.Component)_this).GetComponentsInChildren<T> ( results );
            return;
        }

        /// <summary>
        /// Walks upward from this GameObject through its ancestors and returns the first match, or
        /// null.
        /// </summary>
        public global::UnityEngine.Component GetComponentInParent ( global::System.Type t )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentInParent ( t );
            return ____result;
        }

        public T GetComponentInParent<T> ( )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentInParent<T> ( );
            return ____result;
        }

        public global::UnityEngine.Component[] GetComponentsInParent ( global::System.Type t )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentsInParent ( t );
            return ____result;
        }

        public global::UnityEngine.Component[] GetComponentsInParent ( global::System.Type t , bool includeInactive )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentsInParent ( t , includeInactive );
            return ____result;
        }

        public T[] GetComponentsInParent<T> ( bool includeInactive )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentsInParent<T> ( includeInactive );
            return ____result;
        }

        public void GetComponentsInParent<T> ( bool includeInactive , global::System.Collections.Generic.List<T> results )
        {
            ((global::UnityEngine.Component)_this).GetComponentsInParent<T> ( includeInactive , results );
            return;
        }

        public T[] GetComponentsInParent<T> ( )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponentsInParent<T> ( );
            return ____result;
        }

        public global::UnityEngine.Component[] GetComponents ( global::System.Type type )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponents ( type );
            return ____result;
        }

        public void GetComponents ( global::System.Type type , global::System.Collections.Generic.List<UnityEngine.Component> results )
        {
            ((global::UnityEngine.Component)_this).GetComponents ( type , results );
            return;
        }

        public void GetComponents<T> ( global::System.Collections.Generic.List<T> results )
        {
            ((global::UnityEngine.Component)_this).GetComponents<T> ( results );
            return;
        }

        public T[] GetComponents<T> ( )
        {
            var ____result = ((global::UnityEngine.Component)_this).GetComponents<T> ( );
            return ____result;
        }

        /// <summary>
        /// Checks the GameObject's tag without reading the tag string into a new value, unlike
        /// comparing the tag property.
        /// </summary>
        public  bool CompareTag ( string tag )
        {
            var ____result = ((global::UnityEngine.Component)_this).CompareTag ( tag );
            return ____result;
        }

        /// <summary>
        /// Calls the named method on each MonoBehaviour of this GameObject, then on those of every
        /// ancestor. With SendMessageOptions.RequireReceiver, an error is logged when no method
        /// receives the call.
        /// </summary>
        public  void SendMessageUpwards ( string methodName , object value , global::UnityEngine.SendMessageOptions options )
        {
            ((global::UnityEngine.Component)_this).SendMessageUpwards ( methodName , value , options );
            return;
        }

        public  void SendMessageUpwards ( string methodName , object value )
        {
            ((global::UnityEngine.Component)_this).SendMessageUpwards ( methodName , value );
            return;
        }

        public  void SendMessageUpwards ( string methodName )
        {
            ((global::UnityEngine.Component)_this).SendMessageUpwards ( methodName );
            return;
        }

        public  void SendMessageUpwards ( string methodName , global::UnityEngine.SendMessageOptions options )
        {
            ((global::UnityEngine.Component)_this).SendMessageUpwards ( methodName , options );
            return;
        }

        /// <summary>
        /// Reaches only the scripts on this GameObject, not its parents or children.
        /// </summary>
        public  void SendMessage ( string methodName , object value , global::UnityEngine.SendMessageOptions options )
        {
            ((global::UnityEngine.Component)_this).SendMessage ( methodName , value , options );
            return;
        }

        public  void SendMessage ( string methodName , object value )
        {
            ((global::UnityEngine.Component)_this).SendMessage ( methodName , value );
            return;
        }

        public  void SendMessage ( string methodName )
        {
            ((global::UnityEngine.Component)_this).SendMessage ( methodName );
            return;
        }

        public  void SendMessage ( string methodName , global::UnityEngine.SendMessageOptions options )
        {
            ((global::UnityEngine.Component)_this).SendMessage ( methodName , options );
            return;
        }

        /// <summary>
        /// Reaches this GameObject and all its descendants.
        /// </summary>
        public  void BroadcastMessage ( string methodName , object parameter , global::UnityEngine.SendMessageOptions options )
        {
            ((global::UnityEngine.Component)_this).BroadcastMessage ( methodName , parameter , options );
            return;
        }

        public  void BroadcastMessage ( string methodName , object parameter )
        {
            ((global::UnityEngine.Component)_this).BroadcastMessage ( methodName , parameter );
            return;
        }

        public  void BroadcastMessage ( string methodName )
        {
            ((global::UnityEngine.Component)_this).BroadcastMessage ( methodName );
            return;
        }

        public  void BroadcastMessage ( string methodName , global::UnityEngine.SendMessageOptions options )
        {
            ((global::UnityEngine.Component)_this).BroadcastMessage ( methodName , options );
            return;
        }

        /// <summary>
        /// The getter returns a copy of the Vector3 struct. Changing a field of the returned value
        /// leaves the transform untouched, so assign the whole vector back to move it. The same
        /// holds for every struct property below.
        /// </summary>
        public global::UnityEngine.Vector3 position
        {
            get {
                return _this.position;
            }

            set { 
                _this.position = value;
            }
        }


        public global::UnityEngine.Vector3 localPosition
        {
            get {
                return _this.localPosition;
            }

            set { 
                _this.localPosition = value;
            }
        }


        /// <summary>
        /// Unity returns the angles normalised to the 0 to 360 range. It may return a different
        /// triple from the one set, even though both describe the same rotation, so reading,
        /// adjusting and writing back single components can jump.
        /// </summary>
        public global::UnityEngine.Vector3 eulerAngles
        {
            get {
                return _this.eulerAngles;
            }

            set { 
                _this.eulerAngles = value;
            }
        }


        public global::UnityEngine.Vector3 localEulerAngles
        {
            get {
                return _this.localEulerAngles;
            }

            set { 
                _this.localEulerAngles = value;
            }
        }


        /// <summary>
        /// Setting right, up or forward rotates the transform so that this axis points along the
        /// given vector. The other two axes turn with it.
        /// </summary>
        public global::UnityEngine.Vector3 right
        {
            get {
                return _this.right;
            }

            set { 
                _this.right = value;
            }
        }


        public global::UnityEngine.Vector3 up
        {
            get {
                return _this.up;
            }

            set { 
                _this.up = value;
            }
        }


        public global::UnityEngine.Vector3 forward
        {
            get {
                return _this.forward;
            }

            set { 
                _this.forward = value;
            }
        }


        public global::UnityEngine.Quaternion rotation
        {
            get {
                return _this.rotation;
            }

            set { 
                _this.rotation = value;
            }
        }


        public global::UnityEngine.Quaternion localRotation
        {
            get {
                return _this.localRotation;
            }

            set { 
                _this.localRotation = value;
            }
        }


        /// <summary>
        /// localScale is relative to the parent. lossyScale below gives the combined world scale.
        /// </summary>
        public global::UnityEngine.Vector3 localScale
        {
            get {
                return _this.localScale;
            }

            set { 
                _this.localScale = value;
            }
        }


        /// <summary>
        /// Setting parent behaves like SetParent with worldPositionStays true.
        /// </summary>
        public global::UnityEngine.Transform parent
        {
            get {
                return _this.parent;
            }

            set { 
                _this.parent = value;
            }
        }


        /// <summary>
        /// worldToLocalMatrix is the inverse of localToWorldMatrix. Both are read-only values for
        /// the current pose.
        /// </summary>
        public global::UnityEngine.Matrix4x4 worldToLocalMatrix
        {
            get {
                return _this.worldToLocalMatrix;
            }
        }

        public global::UnityEngine.Matrix4x4 localToWorldMatrix
        {
            get {
                return _this.localToWorldMatrix;
            }
        }

        /// <summary>
        /// root is the top of the hierarchy, or this same transform when it has no parent.
        /// </summary>
        public global::UnityEngine.Transform root
        {
            get {
                return _this.root;
            }
        }

        public int childCount
        {
            get {
                return _this.childCount;
            }
        }

        /// <summary>
        /// lossyScale can only approximate the world scale when rotated, non-uniformly scaled
        /// parents are involved, which is why it has no setter.
        /// </summary>
        public global::UnityEngine.Vector3 lossyScale
        {
            get {
                return _this.lossyScale;
            }
        }

        /// <summary>
        /// Unity sets hasChanged to true on any pose change but never clears it. Code that polls it
        /// must write false after each check.
        /// </summary>
        public bool hasChanged
        {
            get {
                return _this.hasChanged;
            }

            set { 
                _this.hasChanged = value;
            }
        }


        /// <summary>
        /// On a Transform, transform returns the same component that _this refers to.
        /// </summary>
        public global::UnityEngine.Transform transform
        {
            get {
                return ((global::UnityEngine.Component)_this).transform;
            }
        }

        public global::UnityEngine.GameObject gameObject
        {
            get {
                return ((global::UnityEngine.Component)_this).gameObject;
            }
        }

        public string tag
        {
            get {
                return ((global::UnityEngine.Component)_this).tag;
            }

            set { 
                ((global::UnityEngine.Component)_this).tag = value;
            }
        }


        /// <summary>
        /// A component shares its GameObject's name, so setting name here renames the GameObject as
        /// well.
        /// </summary>
        public string name
        {
            get {
                return ((global::UnityEngine.Object)_this).name;
            }

            set { 
                ((global::UnityEngine.Object)_this).name = value;
            }
        }


        /// <summary>
        /// HideFlags control whether the object shows in editor views and whether it is saved or
        /// unloaded with the scene.
        /// </summary>
        public global::UnityEngine.HideFlags hideFlags
        {
            get {
                return ((global::UnityEngine.Object)_this).hideFlags;
            }

            set { 
                ((global::UnityEngine.Object)_this).hideFlags = value;
            }
        }

    }
    #endregion
}
