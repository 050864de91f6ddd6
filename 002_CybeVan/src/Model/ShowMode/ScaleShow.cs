/*
 * Defines the show-effect contract and one effect that grows a model from zero to its current size
 * over a given time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace CybeVan.Model.ShowMode
{
    public abstract class Show
    {
        public abstract IEnumerator ShowModel(UnityEngine.MonoBehaviour mono, ARModel model, UnityEngine.GameObject depthCube, float time);

        public abstract void Quit();
    }

    public class ScaleShow : Show
    {
        public override IEnumerator ShowModel(UnityEngine.MonoBehaviour mono, ARModel model, UnityEngine.GameObject depthCube, float time)
        {
            Vector3 scale = model.transform.localScale;
            float currentScale = 0;
            float ctime = 0;
            while (ctime < time)
            {
                // Only scale.x is used, so growth is uniform: with x 2 and time 1, after half a
                // second the scale is (1,1,1). The saved scale is set exactly at the end, and at
                // once if time is 0 or less.
                currentScale = Mathf.Lerp(0, scale.x, ctime / time);
                model.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
                ctime += Time.deltaTime;
                yield return 1;
            }

            model.transform.localScale = scale;

        }


        public override void Quit()
        {
        }
    }

}
