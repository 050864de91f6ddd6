using UnityEngine;

/// <summary>
/// Scrolls the main texture of this object's material: the UV offset moves by scrollSpeedX/Y per
/// second (added to the moving plane by the tap handlers).
/// </summary>
public class TextureOffset : MonoBehaviour
{
    public float scrollSpeedX;
    public float scrollSpeedY;

    void Update()
    {
        Renderer r = GetComponent<Renderer>();
        if (r == null || r.material == null) return;
        Vector2 offset = r.material.mainTextureOffset;
        // Wraps at 1, since the texture repeats.
        r.material.mainTextureOffset = new Vector2((offset.x + scrollSpeedX * Time.deltaTime) % 1f,
            (offset.y + scrollSpeedY * Time.deltaTime) % 1f);
    }
}
