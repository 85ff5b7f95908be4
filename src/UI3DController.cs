/*
 * Renders 3D models into UI textures through one shared camera. Registered items wait in
 * pendingLoadItems until they have a prefab name. Update then loads their prefabs from Resources
 * one at a time, instantiates each under itemParent, and moves the item to itemList marked dirty.
 * Once startRender is set, LateUpdate redraws at most one dirty item per frame by pointing
 * targetCamera at that item's sourceTexture and showing only its model. The item is then held in
 * swapItemList until no dirty items remain.
 */
using Gravity.DataBinding;
using System.Collections.Generic;
using UnityEngine;

public class UI3DController : MonoBehaviour
{
    #region Field
    public Camera targetCamera;
    public Transform itemParent;
    public bool startRender = false;
    public string BasePath = "";
    #endregion

    #region Inner Field
    private ResourceRequest resourceRequest;

    private List<UI3DModelItem> pendingLoadItems;
    private List<UI3DModelItem> itemList;
    private List<UI3DModelItem> swapItemList;

    private UI3DModelItem preRenderItem;

    /// <summary>
    /// The item whose prefab is loading; together with resourceRequest, it keeps loads strictly one
    /// at a time.
    /// </summary>
    private UI3DModelItem pendingItem;

    private static UI3DController instance;
    #endregion

    #region Property

    public static UI3DController Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(UI3DController)) as UI3DController;
                if (!instance)
                {
                    Debug.Log("Can not find UI3DController instance");
                }
            }
            return instance;
        }
    }
    #endregion

    #region Unity
    void Awake()
    {
        instance = this;
        itemList = new List<UI3DModelItem>();
        swapItemList = new List<UI3DModelItem>();
        pendingLoadItems = new List<UI3DModelItem>();
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Update()
    {
        if (resourceRequest == null
            && pendingItem == null
            && pendingLoadItems.Count > 0)
        {
            // Picks the first pending item that has a prefab name; items without one stay queued
            // and are checked again each frame.
            pendingItem = pendingLoadItems.Find(item => !string.IsNullOrEmpty(item.PrefabName));
        }
        if (resourceRequest == null
            && pendingItem != null
            && !string.IsNullOrEmpty(pendingItem.PrefabName))
        {
            AsyncLoadModelAsset(pendingItem.PrefabName);
        }
        if (resourceRequest != null
            && resourceRequest.isDone)
        {
            AsyncLoadModelAssetFinish();
        }
    }

    void LateUpdate()
    {
        if (!startRender)
        {
            return;
        }

        // Rendered items return to itemList only once every item there is clean. For example, with
        // A and B dirty, A renders in the first frame, B in the second, and both are merged back
        // in the third.
        if (!itemList.Exists(item => item.IsDirty))
        {
            itemList.AddRange(swapItemList);
            swapItemList.Clear();
        }

        UI3DModelItem dirtyItem = null;
        foreach (UI3DModelItem item in itemList)
        {
            if (item.IsDirty)
            {
                dirtyItem = item;
                break;
            }
        }
        if (dirtyItem != null)
        {
            RefreshItem(dirtyItem);
            itemList.Remove(dirtyItem);
            swapItemList.Add(dirtyItem);
        }
    }
    #endregion

    #region Function
    public void RegisterItem(UI3DModelItem item)
    {
        if (pendingLoadItems.Contains(item))
        {
            return;
        }
        pendingLoadItems.Add(item);
    }

    private void RefreshItem(UI3DModelItem item)
    {
        if (!itemList.Contains(item))
        {
            return;
        }
        if (preRenderItem != null)
        {
            // Hiding the previous model leaves only the current one for the shared camera to draw.
            preRenderItem.targetItem.SetActive(false);
        }

        var model = item.targetItem;

        // The camera writes only to the texture set most recently, so a model is drawn into its
        // own texture only while it is the current item.
        targetCamera.targetTexture = item.sourceTexture;
        if (!targetCamera.gameObject.activeSelf)
        {
            targetCamera.gameObject.SetActive(true);
        }

        item.IsDirty = false;
        model.SetActive(true);
        preRenderItem = item;
    }

    private void AsyncLoadModelAsset(string prefabName)
    {
		if (resourceRequest != null)
		{
			return;
		}

		resourceRequest = Resources.LoadAsync(BasePath + "/" + prefabName, typeof(GameObject));
    }

    private void AsyncLoadModelAssetFinish()
    {
        if (resourceRequest == null) {
            return;
        }
        if (!resourceRequest.isDone) {
            return;
        }
        if (pendingItem == null) {
            return;
        }

        var prefab = resourceRequest.asset as GameObject;
        if (prefab == null)
        {
            // A missing asset, or one that is not a GameObject, drops the item so the next pending
            // item can load.
            pendingLoadItems.Remove(pendingItem);
            pendingItem = null;
            resourceRequest = null;
            return;
        }
        var playerGO = Instantiate(prefab);
        playerGO.transform.SetParent(itemParent);

        playerGO.transform.localPosition = Vector3.zero;
        playerGO.transform.localScale = Vector3.one;
        playerGO.transform.localRotation = Quaternion.identity;

        pendingItem.targetItem = playerGO;
        // The model stays hidden until LateUpdate selects it for rendering.
        pendingItem.targetItem.SetActive(false);

        pendingItem.IsDirty = true;
        itemList.Add(pendingItem);
        pendingLoadItems.Remove(pendingItem);
        pendingItem = null;

        Resources.UnloadUnusedAssets();
        resourceRequest = null;
    }
    #endregion
}
