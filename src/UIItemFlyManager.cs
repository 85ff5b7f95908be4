/*
 * Tracks the GameObject of every fly item and maps reward target types to a destination transform
 * and a finish effect. Fly items add themselves through RegisterFlyItem. Update prunes entries
 * whose objects were destroyed, and ClearFlyInstance runs pending completion callbacks and
 * destroys all tracked items at once. The target lookup is built in Start from rewardTarget.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework.UI;
using UnityEngine;
using VikingCrew.Tidy;
public class UIItemFlyManager : MonoBehaviour
{
    public Transform flyItemParent;
    [Serializable]
    public enum TargetType
    {
        Diamond,
    }

    [Serializable]
    public class RewardTargetConfig
    {
        public TargetType type;
        public Transform targetTransform;
        public ParticleSystem finishFX;
    }

    public RewardTargetConfig[] rewardTarget;

    public Vector3 positionOffset;

    public float maxFlyDuration = 1.0f;

    private List<GameObject> currentActiveContainer;
    private List<GameObject> pendingList;
    private Dictionary<TargetType, RewardTargetConfig> targetTransformDic;

    private static UIItemFlyManager instance;

    public static UIItemFlyManager Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not set the instance or OnDisable has
            // cleared it; the result can still be null.
            if (!instance)
            {
                instance = FindObjectOfType(
                    typeof(UIItemFlyManager)) as UIItemFlyManager;
                if (!instance)
                {
                    Debug.Log("Can not find UIItemFlyManager instance");
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // Assigned directly, so a later-awakened copy replaces an earlier one.
        instance = this;
        this.currentActiveContainer = new List<GameObject>();
        pendingList = new List<GameObject>();
    }

    void Start()
    {
        targetTransformDic = new Dictionary<TargetType, RewardTargetConfig>();
        foreach (var config in rewardTarget)
        {
            // Dictionary.Add throws if two configs share a type.
            targetTransformDic.Add(config.type, config);
        }
    }


    private void OnDisable()
    {
        instance = null;
    }

    void Update()
    {
        for (int i = 0; i < currentActiveContainer.Count; i++)
        {
            // Unity equality treats destroyed objects as null; they are collected first and
            // removed in a second pass, so removals do not shift indices during the scan.
            if (currentActiveContainer[i] == null)
            {
                pendingList.Add(currentActiveContainer[i]);
            }
        }
        for (int i = 0; i < pendingList.Count; i++)
        {
            currentActiveContainer.Remove(pendingList[i]);
        }
        pendingList.Clear();
    }
    public void RegisterFlyItem(GameObject flyItem)
    {
        this.currentActiveContainer.Add(flyItem);
    }

    public void ClearFlyInstance()
    {
        foreach (var go in currentActiveContainer)
        {
            // Only ViewFlyItem components are checked for a callback here, and it is invoked
            // before the object is destroyed.
            var viewFlyItem = go.GetComponent<ViewFlyItem>();
            if (viewFlyItem && viewFlyItem.CompleteAction != null)
                viewFlyItem.CompleteAction.Invoke();
            Destroy(go);
        }
        currentActiveContainer.Clear();
    }

    public void PlayFlyDoneAudio(UnityEngine.Transform target)
    {
    }

    public Transform GetTarget(TargetType targetType, string powerUpItemName = null)
    {
        // Throws KeyNotFoundException for a type missing from rewardTarget; powerUpItemName plays
        // no part in the lookup.
        return targetTransformDic[targetType].targetTransform;
    }

    public ParticleSystem GetTargetFx(TargetType targetType, string powerUpItemName = null)
    {
        return targetTransformDic[targetType].finishFX;
    }
}
