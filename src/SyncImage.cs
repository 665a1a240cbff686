/*
 * Loads an image from a URL in a coroutine and shows it on a UI Image when it arrives. A failed
 * fetch is logged and leaves the image as it was. The instance makes its own persistent object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SyncImage : MonoBehaviour
{
    private static SyncImage _instance;

    public static SyncImage Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("SyncImage");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<SyncImage>();
            }

            return _instance;
        }
    }

    public void SetAsyncImage(string url, Image image)
    {
        StartCoroutine(DownloadImage(url, image));
    }

    IEnumerator DownloadImage(string url, Image image)
    {
        WWW www = new WWW(url);
        yield return www;

        Texture2D tex = www.texture;
        if (!string.IsNullOrEmpty(www.error) || tex == null)
        {
            Debug.Log("SyncImage: no image from " + url + " " + www.error);
            yield break;
        }
        image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }
}
