/*
 * Play always restarts the effect. It first calls Stop, then runs a coroutine on the given
 * MonoBehaviour that waits effectDeplayTime, puts a copy of the prefab under parent at position,
 * plays the first sound clip and, if effectPlayTime is positive, destroys the copy after that
 * time. The fields mono, playCoroutine and instance carry the run between Play and Stop. When
 * effectPlayTime is not positive, only Stop removes the copy.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.ZalroVanLib.Controler.ControlerData
{
    /// <summary>
    /// An effect shown with a model: a prefab put under the model after a delay, for a time or
    /// until the model is lost, with its sound.
    /// </summary>
    [Serializable]
    public class EffectNode
    {
        [SerializeField]
        private GameObject effect;

        [SerializeField]
        private Vector3 position;

        /// <summary>
        /// Zero or negative (the default -1) means the effect appears at once.
        /// </summary>
        [SerializeField]
        private float effectDeplayTime = -1;

        [SerializeField]
        private float effectPlayTime = -1;

        [SerializeField]
        private MusicNode effectMusic;

        private GameObject instance;

        private MonoBehaviour mono;

        private Coroutine playCoroutine;

        public void Play(MonoBehaviour mono, Transform parent, AudioSource audio)
        {
            // Without this, a second Play would leave the first copy in the scene.
            Stop();
            this.mono = mono;
            playCoroutine = mono.StartCoroutine(play(parent, audio));
        }

        IEnumerator play(Transform parent, AudioSource audio)
        {
            if (effectDeplayTime > 0)
            {
                yield return new WaitForSeconds(effectDeplayTime);
            }
            if (effect != null)
            {
                instance = UnityEngine.Object.Instantiate(effect) as GameObject;
                instance.transform.SetParent(parent);
                instance.transform.localPosition = position;
                instance.SetActive(true);
            }
            if (effectMusic != null)
            {
                // Always clip 0, so this sound does not move through a sequence the way
                // AnimationNode's does.
                effectMusic.Play(mono, audio, effectMusic.GetClip(0));
            }
            if (effectPlayTime > 0)
            {
                yield return new WaitForSeconds(effectPlayTime);
                // Null when no prefab is set; then only the sound played.
                if (instance != null)
                {
                    UnityEngine.Object.Destroy(instance);
                    instance = null;
                }
            }
        }

        public void Stop()
        {
            if (mono != null && playCoroutine != null)
            {
                mono.StopCoroutine(playCoroutine);
            }
            // Cleared even when mono is null, so the next Stop does not try to stop the same
            // coroutine again.
            playCoroutine = null;
            if (instance != null)
            {
                UnityEngine.Object.Destroy(instance);
                instance = null;
            }
        }
    }
}
