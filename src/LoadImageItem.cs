using UnityEngine;
using UnityEngine.UI;

// An image shown from a web address (a promoted app's icon): setting ImageUrl queues it in LoadImageManager,
// which sets imageIcon's sprite from the cache or the download.
public class LoadImageItem : MonoBehaviour
{
    public Image imageIcon;
    private string imageUrl;

    public string ImageUrl
    {
        get { return imageUrl; }
        set
        {
            imageUrl = value;
            if (LoadImageManager.Instance) LoadImageManager.Instance.RegisterItem(this);
        }
    }

    void OnDestroy()
    {
        if (LoadImageManager.Instance) LoadImageManager.Instance.UnregisterItem(this);
    }
}
