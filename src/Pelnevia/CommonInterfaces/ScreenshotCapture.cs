/*
 * Create spawns a throwaway GameObject to host the coroutine. The coroutine waits for the end of
 * the frame, reads the screen into a new texture, hands it to the callback and destroys its host.
 * The texture it passes on is not destroyed here, so the receiver owns it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Pelnevia.CommonInterfaces
{
    // Takes a screenshot at the end of the current frame (optionally at half resolution) and hands it over.
    public class ScreenshotCapture : MonoBehaviour
    {
        public static void Create(Action<Texture2D> onCaptured, bool halfResolution)
        {
            ScreenshotCapture capture = new GameObject("ScreenshotCapture").AddComponent<ScreenshotCapture>();
            capture.StartCoroutine(capture.Capture(onCaptured, halfResolution ? 2 : 1));
        }

        private IEnumerator Capture(Action<Texture2D> onCaptured, int divisor)
        {
            // ReadPixels has to wait until the frame has been drawn.
            yield return new WaitForEndOfFrame();
            // Half size uses integer division: 1921 x 1080 becomes 960 x 540.
            Texture2D screenshot = new Texture2D(Screen.width / divisor, Screen.height / divisor, TextureFormat.RGBA32, false, false);
            if (divisor == 1)
            {
                screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            }
            else
            {
                Texture2D full = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false, false);
                full.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
                // Apply uploads the pixels so Blit can sample them; the blit scales them into the
                // smaller render texture, which is then read back.
                full.Apply(false);
                RenderTexture scaled = RenderTexture.GetTemporary(screenshot.width, screenshot.height);
                Graphics.Blit(full, scaled);
                // ReadPixels reads from the active render texture, so it is swapped in here and
                // the previous one is restored afterwards.
                RenderTexture previous = RenderTexture.active;
                RenderTexture.active = scaled;
                screenshot.ReadPixels(new Rect(0, 0, screenshot.width, screenshot.height), 0, 0, false);
                RenderTexture.active = previous;
                RenderTexture.ReleaseTemporary(scaled);
                Destroy(full);
            }
            screenshot.Apply(false);
            onCaptured(screenshot);
            Destroy(gameObject);
        }
    }
}
