/*
 * Animates a UI Image by slicing one texture into a Row by Cloum grid of sprites and stepping to
 * the next frame every speed seconds, wrapping around after the last frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadUi : MonoBehaviour
{

	[SerializeField]
	private Image image;
	[SerializeField]
	private Texture2D sprite;
	[SerializeField]
	private float speed = 0.3f;
	[SerializeField]
	private int Row = 2;
	[SerializeField]
	private int Cloum = 4;


	private int cIndex = 0;
	private float now;

	private List<Sprite> sprites = new List<Sprite>();

	// Use this for initialization
	void Start ()
	{
		// Integer division drops leftover pixels: a 512 by 256 texture with 2 rows and 4 columns
		// gives 128 by 128 frames. These are taken row by row upward from the texture's bottom
		// edge.
		int width = sprite.width / Cloum;
		int height = sprite.height / Row;
		float spc_w = 0;
		float spc_h = 0;
		for (int i = 0; i < Row; i++)
		{
			for (int j = 0; j < Cloum; j++)
			{
				Rect temp = new Rect(width * j, height * i, width, height);
				// Frames and their size both come from the serialized texture.
				Sprite s = Sprite.Create(sprite, temp, Vector2.zero);
				sprites.Add(s);
			}
		}
			
		image.sprite = sprites[cIndex];
		now = Time.time;
	}

	// Update is called once per frame
	void Update ()
	{
		if ((Time.time - now) > speed)
		{
			// Only one frame advances per check and now is reset, so a long stall does not skip
			// frames.
			cIndex = (cIndex + 1) >= sprites.Count ? 0 : (cIndex + 1);
			now = Time.time;
			image.sprite = sprites[cIndex];
		}
	}
}
