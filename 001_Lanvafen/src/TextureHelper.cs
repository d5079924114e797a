using System.IO;
using UnityEngine;

/// <summary>
/// 贴图工具: pictures from files, bilinear scaling and panoramas from the main camera.
/// </summary>
public static class TextureHelper
{
    /// <summary>
    /// The picture of a PNG or JPG file.
    /// </summary>
    public static Texture2D LoadTexture(string path)
    {
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        return texture;
    }

    /// <summary>
    /// A new picture of the given size, each pixel sampled bilinearly from the source.
    /// </summary>
    public static Texture2D ScaleTextureBilinear(Texture2D source, int width, int height)
    {
        Texture2D result = new Texture2D(width, height);
        Color[] colors = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                colors[y * width + x] = source.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height);
            }
        }
        result.SetPixels(colors);
        result.Apply();
        return result;
    }

    /// <summary>
    /// 全景截图: renders the main camera's surroundings and lays them out. Equirectangular gives
    /// one picture twice as wide as high, 3K being 3072 pixels wide, named "panorama_3K".
    /// </summary>
    public static Texture2D[] PanoramaCapture(PanoramaLayoutType layoutType, PanoramaSizeType sizeType)
    {
        int width = sizeType == PanoramaSizeType._3K ? 3072 : sizeType == PanoramaSizeType._6K ? 6144 : 12288;
        int height = width / 2;
        int faceSize = width / 4;

        Cubemap cubemap = new Cubemap(faceSize, TextureFormat.RGB24, false);
        Camera.main.RenderToCubemap(cubemap);

        Texture2D panorama = new Texture2D(width, height, TextureFormat.RGB24, false);
        panorama.name = "panorama" + sizeType;
        Color[] colors = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            float latitude = ((y + 0.5f) / height - 0.5f) * Mathf.PI;
            for (int x = 0; x < width; x++)
            {
                float longitude = ((x + 0.5f) / width - 0.5f) * 2f * Mathf.PI;
                Vector3 direction = new Vector3(Mathf.Cos(latitude) * Mathf.Sin(longitude), Mathf.Sin(latitude), Mathf.Cos(latitude) * Mathf.Cos(longitude));
                colors[y * width + x] = CubemapPixel(cubemap, direction, faceSize);
            }
        }
        panorama.SetPixels(colors);
        panorama.Apply();
        Object.DestroyImmediate(cubemap);
        return new Texture2D[] { panorama };
    }

    /// <summary>
    /// The cubemap's pixel in that direction: the face of the largest axis, and the other two axes
    /// across it.
    /// </summary>
    private static Color CubemapPixel(Cubemap cubemap, Vector3 direction, int faceSize)
    {
        float ax = Mathf.Abs(direction.x);
        float ay = Mathf.Abs(direction.y);
        float az = Mathf.Abs(direction.z);
        CubemapFace face;
        float s;
        float t;
        float major;
        if (ax >= ay && ax >= az)
        {
            face = direction.x > 0 ? CubemapFace.PositiveX : CubemapFace.NegativeX;
            s = direction.x > 0 ? -direction.z : direction.z;
            t = -direction.y;
            major = ax;
        }
        else if (ay >= az)
        {
            face = direction.y > 0 ? CubemapFace.PositiveY : CubemapFace.NegativeY;
            s = direction.x;
            t = direction.y > 0 ? direction.z : -direction.z;
            major = ay;
        }
        else
        {
            face = direction.z > 0 ? CubemapFace.PositiveZ : CubemapFace.NegativeZ;
            s = direction.z > 0 ? direction.x : -direction.x;
            t = -direction.y;
            major = az;
        }
        int x = Mathf.Clamp((int)((s / major + 1f) * 0.5f * faceSize), 0, faceSize - 1);
        int y = Mathf.Clamp((int)((t / major + 1f) * 0.5f * faceSize), 0, faceSize - 1);
        return cubemap.GetPixel(face, x, y);
    }
}
