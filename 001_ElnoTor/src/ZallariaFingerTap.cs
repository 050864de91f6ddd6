/*
 * On mouse release over this object, a raycast confirms the hit collider shares its name, then
 * plays "Take 002" once with one random attached AudioSource, unless that clip is already playing.
 */
using UnityEngine;

/// <summary>
///  跳舞的卡杰的点击事件
/// </summary>

public class ZallariaFingerTap : MonoBehaviour
{

    void OnMouseUp() {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit) && hit.collider.name == gameObject.name) {

            Animation ani = gameObject.GetComponent<Animation> ();

            if (ani != null) {
                ani["Take 002"].wrapMode = WrapMode.Once;

                ani["Take 002"].layer = 1;

              AudioSource[] audios = gameObject.GetComponents<AudioSource>();

                if (!ani.IsPlaying("Take 002")) {

                    if(audios != null && audios.Length>0){
                        // The integer overload of Random.Range excludes the maximum, so index runs
                        // from 0 to audios.Length - 1.
                        int index = Random.Range(0,audios.Length);
                        audios[index].Play();
                    }

                    ani.Play("Take 002");
                }
            }
        }
    }
}
