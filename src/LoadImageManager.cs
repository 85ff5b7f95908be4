/*
 * Loads images for LoadImageItem entries one at a time and keeps a disk cache under the persistent
 * data path, keyed by a hash of each URL. Items join a pending queue through RegisterItem. When no
 * load is running, LateUpdate takes the first item and SetAsyncImage shows the placeholder sprite,
 * then starts either a download coroutine or a local-file coroutine. Each coroutine ends by
 * calling LoadImageFinish, which moves the current item to the finished list and frees the slot
 * for a later frame; a failed download does this without a sprite. UnregisterItem drops an item
 * from both lists and stops its coroutine if that item is the one loading.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class LoadImageManager : MonoBehaviour
{
    public string ImageCachePath
    {
        get
        {
            return Application.persistentDataPath + "/ImageCache/";
        }
    }
    private List<LoadImageItem> pendingItems;
    private List<LoadImageItem> finishItems;
    /// <summary>
    /// The item being loaded. While it is non-null, LateUpdate starts nothing else, so every path
    /// that ends a load has to clear it.
    /// </summary>
    private LoadImageItem currentItem;
    private Coroutine loadRoutine;
    private bool enableDebug = false;
    public Sprite holderSprite;
    private static LoadImageManager instance;

    public static LoadImageManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(LoadImageManager)) as LoadImageManager;
                if (!instance)
                {
                    Debug.Log("Can not find LoadImageMamager instance");
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        pendingItems = new List<LoadImageItem>();
        finishItems = new List<LoadImageItem>();

        if (!Directory.Exists(ImageCachePath))
        {
            Directory.CreateDirectory(ImageCachePath);
        }

        instance = this;
    }

    void OnDestroy()
    {
        holderSprite = null;
        pendingItems.Clear();
        pendingItems = null;
        finishItems.Clear();
        finishItems = null;
        instance = null;
    }

    void LateUpdate()
    {
        if (pendingItems.Count < 1)
        {
            return;
        }
        if (currentItem != null)
        {
            return;
        }
        // An item stays in pendingItems while it loads and leaves only through LoadImageFinish or
        // UnregisterItem, so the first entry is the oldest unfinished one.
        currentItem = pendingItems.FirstOrDefault();
        SetAsyncImage(currentItem);
    }

    public void RegisterItem(LoadImageItem item)
    {
        if (pendingItems.Contains(item))
        {
            return;
        }
        // Registering a finished item again takes it out of the finished list and queues it again,
        // so its image is loaded a second time.
        if (finishItems.Contains(item))
        {
            finishItems.Remove(item);
        }
        pendingItems.Add(item);
    }

    public void UnregisterItem(LoadImageItem item)
    {
        if (item == null)
        {
            return;
        }
        if(pendingItems != null && pendingItems.Contains(item))
        {
            pendingItems.Remove(item);
        }
        if (finishItems != null && finishItems.Contains(item))
        {
            finishItems.Remove(item);
        }
        // Stopping the coroutine keeps it from assigning its sprite later and from calling
        // LoadImageFinish, which by then would finish whatever item had taken the slot.
        if (currentItem != null && item == currentItem)
        {
            if (loadRoutine != null)
            {
                StopCoroutine(loadRoutine);
                loadRoutine = null;
            }
            currentItem = null;
        }
    }

    public void SetAsyncImage(LoadImageItem item)
    {
        if (item == null)
        {
            return;
        }

        if (enableDebug)
        {
            Debug.Log("SetAsyncImage Url: " + item.ImageUrl);
        }

        item.imageIcon.sprite = holderSprite;

        // An empty URL finishes at once and leaves the placeholder sprite in place.
        if (string.IsNullOrEmpty(item.ImageUrl))
        {
            if (enableDebug)
            {
                Debug.LogError("LoadImageItem imageUrl is empty." );
            }
            LoadImageFinish();
            return;
        }

        // This check uses the same hashed path that DownloadImage writes to, so a URL downloaded
        // once is read from disk on later loads.
        if (!System.IO.File.Exists(ImageCachePath + Gravity.HashUtility.GetMD5Hash(item.ImageUrl)))
        {
            loadRoutine = StartCoroutine(DownloadImage(item));
        }
        else
        {
            loadRoutine = StartCoroutine(LoadLocalImage(item));
        }
    }

    private void LoadImageFinish()
    {
        if (currentItem == null)
        {
            return;
        }
        finishItems.Add(currentItem);
        pendingItems.Remove(currentItem);
        currentItem = null;
    }

    IEnumerator DownloadImage(LoadImageItem item)
    {
        if (enableDebug)
        {
            Debug.Log("DownloadImage Url: " + item.ImageUrl);
        }

        WWW www = new WWW(item.ImageUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            LoadImageFinish();
            yield break;
        }
        Texture2D texture2d = www.texture;
        www.Dispose();
        // The texture is re-encoded as PNG before it is cached, so the cached file holds PNG data
        // whatever format was downloaded.
        byte[] data = texture2d.EncodeToPNG();
        System.IO.File.WriteAllBytes(ImageCachePath + Gravity.HashUtility.GetMD5Hash(item.ImageUrl), data);

        // The sprite covers the whole texture and has its pivot at the bottom-left corner.
        Sprite loadedSprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0, 0));
        item.imageIcon.sprite = loadedSprite;
        LoadImageFinish();

        if (enableDebug)
        {
            Debug.Log("DownloadImage Success, file name: " + Gravity.HashUtility.GetMD5Hash(item.ImageUrl));
        }
    }

    IEnumerator LoadLocalImage(LoadImageItem item)
    {
        if (enableDebug)
        {
            Debug.Log("LoadLocalImage Url: " + item.ImageUrl);
        }

        // The cached file is read through a file URL, so the same WWW loader decodes it into a
        // texture.
        string fileName = "file:///" + ImageCachePath + Gravity.HashUtility.GetMD5Hash(item.ImageUrl);
        WWW www = new WWW(fileName);
        yield return www;

        Texture2D texture2d = www.texture;
        www.Dispose();
        Sprite loadedSprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0, 0));
        item.imageIcon.sprite = loadedSprite;
        LoadImageFinish();

        if (enableDebug)
        {
            Debug.Log("LoadLocalImage Success, file name: " + Gravity.HashUtility.GetMD5Hash(item.ImageUrl));
        }
    }
}
