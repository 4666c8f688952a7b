/*
 * Shares either a JPEG screenshot of the current screen or a bundled share image through
 * ShareUtil.ShareNative, writing each to persistent storage first. The screenshot path runs as a
 * coroutine on the caller's MonoBehaviour, so that object must stay active until it finishes.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ShareManager
{
    private static IEnumerator CaptureScreenshot2(Rect realRect, Rect rect, string msg)
    {
        // The pixels are read at the end of the frame 0.2 s after the coroutine starts. Both rects
        // cover the full screen: rect sets the texture size and realRect sets the area read.
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForEndOfFrame();
        // RGB24 drops alpha, and ReadPixels at 0,0 copies the read area into the texture's
        // bottom-left.
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(realRect, 0, 0);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToJPG();
        Object.Destroy(screenShot);
        // Each capture overwrites the same Screenshot.jpg.
        string filename = Application.persistentDataPath + "/Screenshot.jpg";
        System.IO.File.WriteAllBytes(filename, bytes);
        ShareUtil.ShareNative(msg, filename, string.Empty, string.Empty);
    }

    public static void captureShare(MonoBehaviour mono, string msg)
    {
        float width = Screen.width;
        float height = Screen.height;
        Rect realRect = new Rect(0, 0, width, height);
        mono.StartCoroutine(CaptureScreenshot2(realRect, new Rect(0, 0, width, height), msg));
    }

    private static string getShareFilePath(){
        Texture2D image = Resources.Load<Texture2D>("image/share");
        string filename = Application.persistentDataPath + "/share.jpg";
        // The bundled image is encoded only once; later calls reuse the existing file.
        if(!System.IO.File.Exists(filename)){
            byte[] bytes = image.EncodeToJPG();
            System.IO.File.WriteAllBytes(filename, bytes);
        }
        return filename;
    }

    public static void imageShare(string msg)
    {
        ShareUtil.ShareNative(msg, getShareFilePath(), string.Empty, string.Empty);
    }
}
