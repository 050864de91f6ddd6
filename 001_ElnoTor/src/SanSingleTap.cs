/*
 * Plays the next animation clip and its paired audio source when the object this is attached to is
 * clicked or tapped, and can start a TextureOffset scroll on a plane. The clip index is kept in
 * count between taps, so each tap steps to the next clip.
 */
using UnityEngine;

public class SanSingleTap : MonoBehaviour
{

	/// <summary>
	/// Starts at 1, so the first tap selects clip 2.
	/// </summary>
	private int count=1;
	private bool isPlay=false;
    public bool audioLoop;
    public WrapMode animationLoop=WrapMode.Once;
    public GameObject movePlane;
    public float scrollSpeedX;
    public float scrollSpeedY;
    void OnMouseUp()
    {

        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            // 判断射线碰撞的物体是不是和当前THIS.GAMEOBJECT发生了碰撞
            Debug.Log(" this.gameObject.name =" + gameObject.name
               + "   hit.collider.name=" + hit.collider.name );
            // Matching is by name only, so another object with the same name also passes this
            // check.
            if (hit.collider.name == gameObject.name)
            {
                Animation animation = gameObject.GetComponent<Animation>();
                AudioSource[] musics = gameObject.GetComponents<AudioSource>();
                // Clips are cycled only when there is more than one, and clip 1 is never picked
                // here: with three clips, taps give 2, 3, 2, 3.
                if (animation != null&&animation.GetClipCount()>1)
                {
                    if (count < animation.GetClipCount())
                    {
                        count++;
                    }
                    else
                    {
                        count = 2;
                    }

                    // count 2 gives "Take 002", so the clips must exist under names of this form.
                    string animationName = "Take 00" + count;

                    animation[animationName].wrapMode = animationLoop;
                    // Layer 1 ranks above layer-0 clips, so this clip overrides them while the
                    // cross-fade blends it in.
                    animation[animationName].layer = 1;
                    animation.CrossFade(animationName);
                    if (movePlane != null)
                    {
                        // Reuses the existing TextureOffset so StopAugmentation can remove it.
                        TextureOffset texture = movePlane.GetComponent<TextureOffset>();
                        if (texture == null)
                        {
                            texture = movePlane.AddComponent<TextureOffset>();
                        }
                        texture.scrollSpeedX = scrollSpeedX;
                        texture.scrollSpeedY = scrollSpeedY;
                    }
                    // Audio source count-1 pairs with the clip; for example, "Take 002" uses the
                    // second AudioSource. If that index is missing, the audio is left unchanged.
                    if (musics != null&&musics.Length>count-1 && musics[count - 1] != null)
                    {
                        // All sources are stopped first, so only the paired one is heard.
                        for (int i = 0; i < musics.Length; i++)
                        {
                            musics[i].Stop();
                        }
                        musics[count-1].loop = audioLoop;
                        musics[count-1].Play();
                    }

                }
            }
        }
    }

   
}
