using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cuts a texture into a Row by Cloum grid of sprites at Start, then cycles an Image through them,
/// one frame each time more than speed seconds have passed.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    [SerializeField]
    Image image;

    [SerializeField]
    Texture2D texture;

    [SerializeField]
    float speed = 0.1f;

    [SerializeField]
    int Row = 2;
    [SerializeField]
    int Cloum = 4;

    int cIndex = 0;

    List<Sprite> sprites = new List<Sprite>();
    float now;

	void Start () {
        // Integer division drops leftover pixels at the right and top edges.
        int sr1 = texture.width / Cloum;
        int sr2 = texture.height / Row;

        for (int i = 0; i < Row; i++) {
            for (int j = 0; j < Cloum; j++) {
                // Sprite rects are measured from the texture's bottom-left corner, so the first
                // sprite is the bottom-left cell and rows run upward.
                Rect r = new Rect(sr1 * j, sr2 * i, sr1, sr2);
                Sprite s = Sprite.Create(texture, r, Vector2.zero);
                sprites.Add(s);
            }
        }

        image.sprite = sprites[cIndex];
        now = Time.time;
	}

    void Update() {
        // At most one frame advances per Update, so a frame rate below 1 / speed slows the
        // animation.
        if (Time.time - now > speed) {
            // Wraps back to the first sprite after the last one.
            cIndex = cIndex + 1 >= sprites.Count ? 0 : cIndex+1 ;
            now = Time.time;
            image.sprite = sprites[cIndex];
        }

    }
}
