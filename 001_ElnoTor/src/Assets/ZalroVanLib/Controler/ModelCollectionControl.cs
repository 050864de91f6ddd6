/*
 * On each sighting, OnTrackingFound picks cacheNodes from models by mode, resets and plays each
 * pick with this component as host, and subscribes to the InputControl's clicks. A tap is matched
 * against cacheNodes and plays that node again. OnTrackingLost stops this component's coroutines,
 * calls Lost on every model, empties cacheNodes and unsubscribes. cacheNodes is the shared state
 * here: only the models in it answer taps or appear in SelectNodes.
 */
using Assets.PriveDorLib.Tool;
using Assets.ZalroVanLib.Controler.ControlerData;
using Assets.ZalroVanLib.Interface;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.ZalroVanLib.Controler
{
    /// <summary>
    /// The root of a card's collection of models: picks which models show on each sighting, plays
    /// them, and hands a tap on a shown model (through an InputControl on the same object) to that
    /// model's next animation.
    /// </summary>
    public class ModelCollectionControl : MonoBehaviour, ISelectNodes
    {
        public enum ModelSelectMode
        {
            Normal = 0,
            Random,
            Sequence,
            All
        }

        [SerializeField]
        private List<ModelNode> models = new List<ModelNode>();

        [SerializeField]
        private ModelSelectMode mode = ModelSelectMode.Normal;

        /// <summary>
        /// The models shown in the current sighting; it is empty between a loss and the next find.
        /// </summary>
        private List<ModelNode> cacheNodes = new List<ModelNode>();

        private InputControl input;

        public IEnumerable<ModelNode> Models { get { return models; } }

        public IEnumerable<ModelNode> SelectNodes { get { return cacheNodes; } }

        /// <summary>
        /// Every model starts hidden and reset.
        /// </summary>
        public void Init()
        {
            cacheNodes.Clear();
            foreach (ModelNode item in models)
            {
                // Lost comes before Init, so each model is hidden and then reset.
                item.Lost();
                item.Init();
            }
        }

        /// <summary>
        /// showCount is 1 at the first sighting; Sequence shows the models in turn.
        /// </summary>
        public void OnTrackingFound(int showCount)
        {
            cacheNodes.Clear();
            // With no models nothing is picked or played, but the input is still bound below.
            if (models.Count > 0)
            {
                switch (mode)
                {
                    case ModelSelectMode.Normal:
                        cacheNodes.Add(models[0]);
                        break;
                    case ModelSelectMode.Random:
                        // The int overload of Random.Range excludes its upper bound, so the index
                        // runs from 0 to Count - 1.
                        cacheNodes.Add(models[Random.Range(0, models.Count)]);
                        break;
                    case ModelSelectMode.Sequence:
                        // Needs showCount of at least 1. Example with 3 models: showCount 1 gives
                        // index 0, 3 gives 2, and 4 wraps back to 0.
                        cacheNodes.Add(models[(showCount - 1) % models.Count]);
                        break;
                    case ModelSelectMode.All:
                        cacheNodes.AddRange(models);
                        break;
                }
            }
            foreach (ModelNode item in cacheNodes)
            {
                item.Init();
                item.Play(this, null, null);
            }
            input = GetComponent<InputControl>();
            if (input != null)
            {
                // Removing the handler before adding it keeps a single subscription when a find
                // follows a find without a loss.
                input.OnClickObject -= onClickObject;
                input.OnClickObject += onClickObject;
                input.Found();
            }
        }

        public void OnTrackingLost()
        {
            // Ends any coroutine still running on this component before the models are hidden.
            StopAllCoroutines();
            foreach (ModelNode item in models)
            {
                // Goes over all models, not only cacheNodes, so every model ends hidden whatever
                // the mode.
                item.Lost();
            }
            cacheNodes.Clear();
            if (input != null)
            {
                input.OnClickObject -= onClickObject;
                input.Lost();
            }
        }

        public ModelNode FindModelNode(GameObject obj)
        {
            // The clicked object is mapped through DraleLin.FindHaveComponentGameobject<Animation>
            // and compared with each shown node's Prefab. A model not shown in this sighting gives
            // null.
            GameObject target = DraleLin.FindHaveComponentGameobject<Animation>(obj);
            return cacheNodes.FirstOrDefault(o => o.Prefab == target);
        }

        void onClickObject(GameObject obj)
        {
            ModelNode node = FindModelNode(obj);
            if (node != null)
            {
                // Taps pass true as a fourth argument, where the sighting start uses the
                // three-argument call.
                node.Play(this, null, null, true);
            }
        }
    }
}
