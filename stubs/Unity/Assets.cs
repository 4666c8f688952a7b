// Stand-in for the Unity engine's assets: Sprite, Material, AnimationClip,
// RuntimeAnimatorController, Texture and Texture2D (pixels in memory, ReadPixels of the blank screen,
// EncodeToJPG a real JPEG through StbImageWriteSharp).
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        public void SetFloat(string name, float value) { }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] rgb; // rows from the bottom up, as the engine counts them

        public Texture2D() : this(4, 4) { }

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            rgb = new byte[width * height * 3];
            for (int i = 0; i < rgb.Length; i++) rgb[i] = 255;
        }

        // The stand-in draws nothing, so the screen is black: the read area turns black. As in the
        // engine, the screen can be read only at the end of a frame.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (!Engine.atFrameEnd) Debug.LogError("ReadPixels was called to read pixels from system frame buffer, while not inside drawing frame.");
            for (int y = destY; y < Mathf.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Mathf.Min(width, destX + (int)source.width); x++)
                    for (int c = 0; c < 3; c++) rgb[(y * width + x) * 3 + c] = 0;
        }

        public void Apply() { }

        public byte[] EncodeToJPG(int quality = 75)
        {
            byte[] top = new byte[rgb.Length];
            int row = width * 3;
            for (int y = 0; y < height; y++) System.Array.Copy(rgb, y * row, top, (height - 1 - y) * row, row);
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(top, width, height, ColorComponents.RedGreenBlue, stream, quality);
                return stream.ToArray();
            }
        }
    }
}
