using UnityEngine;

/// <summary>
/// Wraps a whole texture, such as a downloaded profile picture, in a centred sprite.
/// </summary>
public static class TextureToSprite
{
    public static Sprite ToSprite(Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
