using UnityEngine;

/// <summary>
/// A tap on the model plays its next clip, "Take 002".."Take 00N", with the paired sound
/// (AudioSource N-1); clip 1 is the one played when the card is found. The handlers set the
/// loop settings.
/// </summary>
public class ModelSingleTap : MonoBehaviour
{
    public WrapMode animationLoop = WrapMode.Once;
    public bool audioLoop = false;

    private int count = 1;

    void OnMouseUp()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit) && hit.collider.name == gameObject.name)
        {
            Animation animation = gameObject.GetComponent<Animation>();
            AudioSource[] musics = gameObject.GetComponents<AudioSource>();
            if (animation != null && animation.GetClipCount() > 1)
            {
                count = count < animation.GetClipCount() ? count + 1 : 2;
                string aniName = "Take 00" + count;
                animation[aniName].wrapMode = animationLoop;
                animation[aniName].layer = 1;
                animation.CrossFade(aniName);
                if (musics != null && musics.Length > count - 1 && musics[count - 1] != null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                    musics[count - 1].loop = audioLoop;
                    musics[count - 1].Play();
                }
            }
        }
    }
}
