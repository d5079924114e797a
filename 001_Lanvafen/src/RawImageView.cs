/*
 * Exposes the texture of the assigned RawImage as a property.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageView : ImageView
{
    public RawImage rawImage;

    public Texture RawImageTexture { get { return rawImage.texture; } set { rawImage.texture = value; } }
}
