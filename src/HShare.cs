/*
 * Takes a screenshot from one of two scene cameras and hands it, with a localized message, to the
 * native share sheet, then runs a caller's action once the share flow reports back. Each public
 * Prepare method loads the social URLs, plays a sound and stores the callback, then starts the
 * Share coroutine. The coroutine renders the chosen camera into a reused render texture, copies
 * the pixels into a reused texture and writes them as a PNG to the temporary cache. After a short
 * wait it opens the share sheet. The stored callback runs when the app regains focus or when
 * CallBack is invoked.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class HShare : MonoBehaviour
{
    public static HShare instance;
    public Camera alternateCam;
    public Camera shareCam;
    /// <summary>
    /// Holds the caller's action until the share flow ends. ShareFinished runs it at most once and
    /// then clears it, and a new Prepare call replaces an action that has not run yet.
    /// </summary>
    private Action callback;
    private System.Collections.Generic.List<Action> onFinish;

    /// <summary>
    /// Both textures are created on the first capture and reused afterwards, so their size is fixed
    /// by the resolution of that first call.
    /// </summary>
    private RenderTexture rt;
    private Texture2D _texture;

    private void Awake()
    {
        instance = this;
        this.onFinish = new System.Collections.Generic.List<Action>();
    }
    public void PrepareSkinShare(Action _callback)
    {
        SocialManager.LoadAllUrls();
        PreparePopupShare(_callback);
        ShareScreenShotFromAlternateCam(Localization.GetText("sharetexts", 0, false) + " | " + SocialManager.r_downloadWeb.content);
    }
    public void PrepareMainShare(Action _callback)
    {
        SocialManager.LoadAllUrls();
        PreparePopupShare(_callback);
        ShareScreenShotFromAlternateCam(Localization.GetText("sharetexts", 2, false) + " | " + SocialManager.r_downloadWeb.content);
    }
    public void PrepareChefShare(Action _callback)
    {
        SocialManager.LoadAllUrls();
        PreparePopupShare(_callback);
        ShareScreenShotFromAlternateCam(Localization.GetText("sharetexts", 1, false) + " | " + SocialManager.r_downloadWeb.content);
    }
    public void PrepareNormalShare(Action _callback)
    {
        SocialManager.LoadAllUrls();
        PreparePopupShare(_callback);
        ShareScreenShotFromShareCam(Localization.GetText("sharetexts", 2, false) + " | " + SocialManager.r_downloadWeb.content);
    }
    private void PreparePopupShare(Action _callback)
    {
        MelvovexAudio.WEvent("share", 0f, 1f, 1f);
        this.callback = _callback;
    }

    private void ShareScreenShotFromAlternateCam(string _text)
    {
        StartCoroutine(Share(_text,0));
    }
    private void ShareScreenShotFromShareCam(string _text)
    {
        StartCoroutine(Share(_text,1));
    }
    private void OnDestroy()
    {
        this.callback = null;
    }
    /// <summary>
    /// A type of 0 renders alternateCam and a type of 1 renders shareCam, both at 1080x1080. Any
    /// other value falls back to Camera.main at 756x1024.
    /// </summary>
    IEnumerator Share(string _text, int type)
    {
        int resWidth = 756;
        int resHeight = 1024;

        // SPECIAL RESOLUTIONS
        if (type == 0)
        {
            resWidth = 1080;
            resHeight = 1080;
        }else if(type == 1)
        {
            resWidth = 1080;
            resHeight = 1080;
        }

        Camera cam = Camera.main;

        if(type == 0)
        {
            cam = alternateCam;
        }
        else if(type == 1)
        {
            cam = shareCam;
        }

        // Waits until the frame has finished rendering, so the manual render and the pixel read
        // happen after the normal frame.
        yield return new WaitForEndOfFrame();

        if (rt == null)
        {
            rt = new RenderTexture(resWidth, resHeight, 24);
        }

        cam.targetTexture = rt;
        // UI layouts are brought up to date before the manual render, so the capture shows the
        // current canvas state.
        Canvas.ForceUpdateCanvases();
        cam.Render();

        RenderTexture.active = rt;

        // The ratio is kept between 0.4615 and 0.75. For example, 756/1024 ≈ 0.738 stays as it is,
        // while 1080/1080 = 1 is capped to 0.75.
        float cappedRat = Mathf.Clamp(((float)resWidth / resHeight), 0.4615384f, 0.75f);
        int y = 0;
        int x = 0;
        if (type != 0 && type != 1)
        {
            if (Camera.main.rect.width > Camera.main.rect.height)
            {
                y = (int)(resHeight - (resWidth / cappedRat));
            }
            else
            {
                x = (int)(resWidth - (resHeight * cappedRat));
            }
        }
       if (_texture == null)
        {
            _texture = new Texture2D((resWidth - x), (resHeight - y), TextureFormat.RGB24, false);
        }
        // For types 0 and 1, x and y stay 0, so the whole 1080x1080 image is copied to the
        // texture's origin.
        _texture.ReadPixels(new Rect(x / 2, y / 2, resWidth - x / 2, resHeight - y / 2), 0, 0);

        // Detaching the render texture lets the camera draw to the screen again if it stays
        // enabled.
        cam.targetTexture = null;
        RenderTexture.active = null;
        _texture.Apply();

        byte[] bytes = _texture.EncodeToPNG();
        string filePath = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.WriteAllBytes(filePath, bytes);

        NativeShare nativeShare = new NativeShare()
                    .AddFile(filePath, null)
                    .SetSubject("Kawaii Kitchen!")
                    .SetText(_text);

        if (type == 0)
        {
            cam.enabled = false;
        }
        if (type == 1)
        {
            cam.enabled = false;
        }
        // The half-second pause comes after the PNG has been written to disk and before the native
        // sheet opens.
        yield return new WaitForSeconds(0.5f);
        nativeShare.Share();
    }

    /// <summary>
    /// Shares plain text only, with an empty subject and no file. It does not touch the stored
    /// callback.
    /// </summary>
    public static void ShareA(string _text)
    {
        new NativeShare()
                    .SetSubject(string.Empty)
                    .SetText(_text)
                    .Share();
    }

    /// <summary>
    /// Builds a path under the data folder's screenshots directory that includes the size and the
    /// local time to the second. Two calls with the same size in the same second give the same
    /// name.
    /// </summary>
    public static string ScreenShotName(int width, int height)
    {
        return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png", new object[]
        {
            Application.dataPath,
            width,
            height,
            DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")
        });
    }
    /// <summary>
    /// Coming back to the app, for example after the share sheet closes, counts as the end of the
    /// share. Any regain of focus fires the pending callback.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus) return;
        this.ShareFinished();
    }
    public void CallBack(string res)
    {
        ShareFinished();
    }
    public void ShareFinished()
    {
        if (this.callback != null)
        {
            this.callback();
            this.callback = null;
        }
    }

}
