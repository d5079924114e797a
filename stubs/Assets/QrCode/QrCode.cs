// Stand-in for the QrCode helper of the project's QR code plugin: draws the QR code of a text into a texture. The QRCoder package makes the code.
using QRCoder;
using UnityEngine;

public static class QrCode
{
    public static Texture2D Encoding(string textForEncoding, int width, int height)
    {
        QRCodeData data;
        using (QRCodeGenerator generator = new QRCodeGenerator())
        {
            data = generator.CreateQrCode(textForEncoding, QRCodeGenerator.ECCLevel.M);
        }
        int modules = data.ModuleMatrix.Count;
        Texture2D texture = new Texture2D(width, height);
        for (int y = 0; y < height; y++)
        {
            // Texture rows count from the bottom, the code's rows from the top.
            int row = (height - 1 - y) * modules / height;
            for (int x = 0; x < width; x++)
            {
                bool dark = data.ModuleMatrix[row][x * modules / width];
                texture.SetPixel(x, y, dark ? Color.black : Color.white);
            }
        }
        texture.Apply();
        return texture;
    }
}
