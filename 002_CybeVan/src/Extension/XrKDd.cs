/*
 * Turns a sun object around a pivot from a UI slider. Every frame it also turns each transform in
 * xrqs to face along the horizontal line from the sun to it, measured in the parent ARHandle's
 * local space. Awake looks up the handle and the slider that Update and the slider listener rely
 * on.
 */
using CybeVan.Core.Tool;
using CybeVan.Track;
using UnityEngine;
using UnityEngine.UI;

namespace CybeVan.Extension
{
    public class XrKDd : MonoBehaviour
    {
        [SerializeField]
        private GameObject sun;

        [SerializeField]
        private Transform sunRotation;

        [SerializeField]
        private float minAngle;

        [SerializeField]
        private float maxAngle;

        [SerializeField]
        private Transform[] xrqs;

        [SerializeField]
        private string sibleBar;
        private ARHandle handle;
        private float updownSave = 0f;
        void Awake()
        {
            handle = gameObject.FindToParentComponent<ARHandle>();

            var slider = GameObject.Find(sibleBar).GetComponentInChildren<Slider>();
            slider.minValue = minAngle;
            slider.maxValue = maxAngle;
            slider.value = 0;
            // a is the change since the previous slider value. It is trimmed so the running total
            // updownSave stays within minAngle..maxAngle. With max 30, total 25 and a step of 10,
            // a becomes 5 and the total becomes 30.
            slider.onValueChanged.AddListener((v) => {
                var a =  v-uprotationangle;
                if (a>0)
                {
                    if (updownSave + a >= maxAngle)
                    {
                        a = maxAngle - updownSave;
                        updownSave = maxAngle;
                    }
                    else updownSave += a;
                   
                }
                else {
                    if (updownSave + a <= minAngle)
                    {
                        a = minAngle - updownSave;
                        updownSave = minAngle;
                    }
                    else updownSave += a;
                }
                
                sun.transform.RotateAround(sunRotation.transform.position, Vector3.up, a);
                uprotationangle = v;
                CybeVanLogger.Log(a);
            });
        }

        /// <summary>
        /// Previous slider value, used to turn absolute slider positions into rotation steps.
        /// </summary>
        private float uprotationangle = 0f;
        void Update()
        {
            var s = handle.transform.worldToLocalMatrix.MultiplyPoint(sun.transform.position);
            // Both points get the same y, so each rotation turns only around the vertical axis.
            s.y = handle.transform.localPosition.y;
            foreach (var item in xrqs)
            {
                var e = handle.transform.worldToLocalMatrix.MultiplyPoint(item.position);
                e.y = handle.transform.localPosition.y;
                item.transform.localRotation = Quaternion.LookRotation(e - s);

            }
        }
    }
}
