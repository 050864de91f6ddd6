/*
 * Plays an entrance in which a model rises out of a box sized to it. ShowModel spawns a copy of
 * depthCube, drops the model one full height below its position in the scene handle's local space,
 * and raises it back over the given time before destroying the copy. The copy is kept in cube,
 * which Quit shares so it can destroy the copy if the animation is cut short.
 */
using CybeVan.Core;
using CybeVan.Core.Tool;
using System.Collections;
using UnityEngine;

namespace CybeVan.Model.ShowMode
{
    public class DepthShow : Show
    {
        private Transform cube = null;

        public override IEnumerator ShowModel(MonoBehaviour mono, ARModel model, GameObject depthCube,float time)
        {
            if (model.Scene != null&&model.Scene.Handle != null)
            {
                var transform = model.Scene != null ? model.Scene.Handle.transform : model.gameObject.transform;
                var localPoint = transform.transform.worldToLocalMatrix.MultiplyPoint(model.gameObject.transform.position);

                Vector3 rendSize;
                Vector3 rendCenter;
                CybeVanTool.GetObjectSize(model.gameObject, out rendSize, out rendCenter);

                // rendSize.y is divided by the handle's y scale to get a local offset: a height of
                // 2 under a scale of 0.5 puts the start point 4 local units lower and the box
                // centre 2 lower.
                var localStartPoint = localPoint + new Vector3(0, -rendSize.y / transform.localScale.y, 0);
                var localCenterPoint = localPoint + new Vector3(0, -rendSize.y / transform.localScale.y / 2, 0);

                cube = GameObject.Instantiate(depthCube).transform;
                cube.gameObject.SetActive(true);
                cube.transform.localScale = new Vector3(cube.transform.localScale.x * rendSize.x, cube.transform.localScale.y * rendSize.y, cube.transform.localScale.z * rendSize.z);
                cube.position = transform.localToWorldMatrix.MultiplyPoint(localCenterPoint);
                model.transform.position = transform.localToWorldMatrix.MultiplyPoint(localStartPoint);
                for (float i = 0; i < time; i += Time.deltaTime)
                {
                    model.transform.position = transform.localToWorldMatrix.MultiplyPoint(Vector3.Lerp(localStartPoint, localPoint,i/time));
                    yield return 1;
                }

                GameObject.Destroy(cube.gameObject);
                cube = null;
            }

        }

        public override void Quit()
        {
            if (cube != null)
            {
                GameObject.Destroy(cube.gameObject);
                cube = null;
            }
        }
    }
}
