/*
 * Drives a state controller's image events without a real tracker. This component acts as a
 * tracked image whose metadata holds the Id of each show/hide node, copied from the controller in
 * Awake. The TestEvent button starts one coroutine per node. Each coroutine reports the image as
 * found and invokes the node's show event, then waits two seconds, reports it lost and invokes the
 * hide event. The TestGestures button taps objects two levels below this one through their input
 * controller. The static helpers search the runtime type and then each base type, because private
 * members declared on a base class are not returned when a derived type is queried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElnoTor.Attribute.Extend;
using ElnoTor.ComponentController;
using ElnoTor.Controller;
using ElnoTor.Controller.ControllerUseState;
using ElnoTor.Core;
using ElnoTor.Sensor;
using ElnoTor.Sensor.ImageSensor;
using ElnoTor.SArInput;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.ElnoTor.Controller
{
    /// <summary>
    /// Test panel that fires the show and hide actions configured on a state controller and
    /// simulates taps on animated children, reaching the controller's non-public members through
    /// reflection. It is the image of the metadata it sends: found while it shows, lost while it hides.
    /// </summary>
    public class TestController : MonoBehaviour, ISArImageTrack
    {
        /// <summary>
        /// Must be assigned, since Awake reads this controller's private showHideNodes field
        /// through reflection.
        /// </summary>
        [SerializeField]
        private SArControllerSimpleWithState controllerSimpleWithState;

        /// <summary>
        /// Replaced in Awake by the controller's own array, so entries serialized here never reach
        /// OnGUI.
        /// </summary>
        [SerializeField, SArArrayDraw(true, true)]
        private SArControllerSimpleWithState.BindEventNode[] showHideNodes;

        private SArMetaInf sArMetaInf = new SArMetaInf();

        /// <summary>
        /// Shared by every running hideOrShowEvent coroutine. It is true from a show call until
        /// that coroutine's two-second wait ends.
        /// </summary>
        private bool isFound;

        /// <summary>Invoke object method</summary>
        public static void RefCallFunction(object obj, string name, params object[] pam)
        {
            // Walks from the runtime type up the base types. The first type declaring a match
            // wins; if none does, the method returns without invoking anything.
            Type t = obj.GetType();

            while (t != null)
            {
                if (pam == null || pam.Length == 0)
                {
                    var inMethod = t.GetMethod(name, BindingFlags.Instance
                                                     | BindingFlags.NonPublic
                                                     | BindingFlags.Public);
                    if (inMethod != null)
                    {
                        inMethod.Invoke(obj, pam);
                        return;
                    }
                }
                else
                {
                    // Overload selection uses each argument's runtime type, so every argument must
                    // be non-null.
                    Type[] types = pam.Select(o => o.GetType()).ToArray();
                    var inMethod = t.GetMethod(name, BindingFlags.Instance
                                                     | BindingFlags.NonPublic
                                                     | BindingFlags.Public, null, types, null);

                    if (inMethod != null)
                    {
                        inMethod.Invoke(obj, pam);
                        return;
                    }
                }

                t = t.BaseType;
            }
        }

        /// <summary>Sets a property value on an object</summary>
        public static void RefSetPropertyValue(object obj, string name, object value)
        {
            // Stops at the first type in the chain that declares the property, and throws if none
            // does.
            Type t = obj.GetType();
            PropertyInfo property = null;
            while (t != null)
            {
                property = t.GetProperty(
                    name,
                    BindingFlags.Instance
                    | BindingFlags.NonPublic
                    | BindingFlags.Public);
                if (property == null)
                {
                    t = t.BaseType;
                }
                else
                {
                    break;
                }
            }

            if (property == null)
            {
                throw new Exception("not find..");
            }

            property.SetValue(obj, value, null);
        }

        /// <summary>Gets fields in an object</summary>
        public static T RefFieldValue<T>(object obj, string name)
        {
            // Returns the first field with this name found from the runtime type upwards. The cast
            // throws if the value is not a T.
            Type t = obj.GetType();
            while (t != null)
            {
                FieldInfo fieldInfo = t.GetField(
                    name,
                    BindingFlags.Instance
                    | BindingFlags.NonPublic
                    | BindingFlags.Public);
                if (fieldInfo == null)
                {
                    t = t.BaseType;
                }
                else
                {
                    return (T)fieldInfo.GetValue(obj);
                }
            }

            throw new Exception($"not find field {name} in {obj.GetType().FullName}");
        }

        public SArMetaInf Meta { get { return sArMetaInf; } }

        public Vector2 GetImageSize() { return Vector2.zero; }

        public Transform Transform { get { return transform; } }

        public bool IsFound { get { return isFound; } }

        private void Awake()
        {
            sArMetaInf.Image = this;
            // Throws if the controller's type chain has no field with this name.
            showHideNodes = RefFieldValue<SArControllerSimpleWithState.BindEventNode[]>(
                controllerSimpleWithState, "showHideNodes");
            if (showHideNodes != null)
            {
                for (int i = 0; i < showHideNodes.Length; i++)
                {
                    // A node with Id "A" adds the pair ("A", "A").
                    sArMetaInf.Add(showHideNodes[i].Id, showHideNodes[i].Id);
                }
            }
        }

        private void OnGUI()
        {
            if (GUILayout.Button("TestEvent", GUILayout.Height(100)))
            {
                // All coroutines start in the same frame, so every show event fires now and every
                // hide event about two seconds later.
                foreach (SArControllerSimpleWithState.BindEventNode bindEventNode in showHideNodes)
                {
                    StartCoroutine(this.hideOrShowEvent(bindEventNode));
                }
            }

            if (GUILayout.Button("TestGestures", GUILayout.Height(100)))
            {
                // Enumerating a Transform yields its direct children, and the inner loop visits
                // their children, so only objects two levels down are tapped.
                foreach (Transform tran in this.transform)
                {
                    SArLog.Log($"transform:{tran.transform.name}");
                    for (int i = 0; i < tran.transform.childCount; i++)
                    {
                        var child = tran.transform.GetChild(i).gameObject;
                        var animations = child.GetComponentsInChildren<Animation>(true);
                        foreach (Animation animation in animations)
                        {
                            // One tap is started per AnimationState, so a child whose Animation
                            // components hold three clips in total is tapped three times.
                            foreach (object o in animation)
                            {
                                var t = o as AnimationState;
                                var state = animation[t.name];
                                if (state == null)
                                    continue;

                                SArLog.Log($"gameName:{child.name}");

                                StartCoroutine(this.eventOperation(child));
                            }
                        }
                    }
                }
            }
        }

        IEnumerator eventOperation(GameObject go)
        {
            // Falls back to Camera.main when the library's camera lookup returns null.
            Camera camera = SArCameraExtendFunction.GetMainCamera() ?? Camera.main;

            Vector3 clickpos = camera.WorldToScreenPoint(go.transform.position);
            // The scale vector is projected as if it were a position and is only logged.
            Vector3 scale = camera.WorldToScreenPoint(go.transform.lossyScale);

            SArLog.Log($"clickpos:{clickpos}");

            SArLog.Log($"scale:{scale}");

            // If neither the object nor its parents have the controller, RefCallFunction throws
            // when it calls GetType on null.
            var control = SArGeneralTool.FindObjectBySelfOrParent<SArComponentControllerInput>(go.transform);

            // The screen point becomes a Vector2, dropping its depth, to match the (GameObject,
            // Vector2) overload.
            this.onClick(control, go, clickpos);

            // Nothing follows the wait, so it only keeps the coroutine alive for half a second
            // after the tap.
            yield return new WaitForSeconds(0.5f);
        }

        void onClick(SArComponentControllerInput control, GameObject go, Vector2 position)
        {
            TestController.RefCallFunction(control, "onClickObject", go, position);
        }

        void onRotation(SArComponentControllerInput control, SArStandInput.SwipeDriection driection, Vector2 start, Vector2 end)
        {
            TestController.RefCallFunction(control, "onRotation", driection, start, end);
        }

        void onDrag(SArComponentControllerInput control, GameObject go, Vector2 start, Vector2 end)
        {
            TestController.RefCallFunction(control, "onDragObject", go, start, end);
        }

        void onPinch(SArComponentControllerInput control, float distance)
        {
            TestController.RefCallFunction(control, "onPinch", distance);
        }

        IEnumerator hideOrShowEvent(SArControllerSimpleWithState.BindEventNode minfo)
        {
            // Set before the argument is created, so show handlers see this image as found.
            isFound = true;
            using (SArControllerPamramSensor control = SArControllerPamramSensor.Create(this.gameObject, sArMetaInf))
            {
                if (minfo.ShowEvent != null)
                {
                    minfo.ShowEvent.Invoke(control);
                }
            }

            yield return new WaitForSeconds(2f);

            isFound = false;
            using (SArControllerPamramSensor control = SArControllerPamramSensor.Create(this.gameObject, sArMetaInf))
            {
                if (minfo.HideEvent != null)
                {
                    minfo.HideEvent.Invoke(control);
                }
            }
        }
    }
}
