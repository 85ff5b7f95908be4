/*
 * Scene singleton that combines named time-scale factors by multiplying them into Time.timeScale.
 * Each set or remove recomputes the product from every entry, so independent callers can each
 * apply their own factor and lift it again without overwriting one another.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Gravity;
using Gravity.DontDance;

public class TimeController : MonoBehaviour
{
    public bool enableDebug;
    private float timeScale;
    private static TimeController instance;
    /// <summary>
    /// Searches the scene when no instance is cached, for example after OnDisable cleared it, and
    /// logs if none is found.
    /// </summary>
    public static TimeController GetInstance()
    {
        if (!instance)
        {
            instance = FindObjectOfType(typeof(TimeController)) as TimeController;
            if (!instance)
                Debug.Log("Can not find TimeController instance");
        }
        return instance;
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDisable()
    {
        instance = null;
        
    }

    /// <summary>
    /// Holds one factor per caller-chosen name.
    /// </summary>
    private Dictionary<string, float> timeScaleDictionary = new Dictionary<string, float>();

    /// <summary>
    /// 变更时间缩放基准值
    /// </summary>
    /// <param name="name"></param>
    /// <param name="scaleFactor"></param>
    public void SetTimeScale(string name, float scaleFactor)
    {
        // Adds a new name or replaces that name's existing factor.
        if (!timeScaleDictionary.ContainsKey(name))
        {
            timeScaleDictionary.Add(name, scaleFactor);
        }
        else
        {
            timeScaleDictionary[name] = scaleFactor;
        }
        UpdateTimeScale();
    }

    /// <summary>
    /// 删除对应的名称项
    /// </summary>
    /// <param name="name"></param>
    public void RemoveTimeScale(string name)
    {
        // An unknown name only logs a warning, and the time scale is not recomputed.
        if (!timeScaleDictionary.ContainsKey(name))
        {
            Debug.LogWarning("Unknown time scale name: " + name, gameObject);
            return;
        }
        timeScaleDictionary.Remove(name);
        UpdateTimeScale();
    }

    /// <summary>
    /// 刷新最后的时间缩放值
    /// </summary>
    private void UpdateTimeScale()
    {
        // Starts at 1, so an empty set restores normal speed. Factors "slow" = 0.5 and "boost" =
        // 1.5 give 0.75, and any factor of 0 pauses time.
        timeScale = 1;
        foreach (var iter in timeScaleDictionary)
        {
            timeScale *= iter.Value;
        }
        Time.timeScale = timeScale;
        if (enableDebug)
        {
            Debug.Log("TimeScale changed: " + timeScale, gameObject);
        }
    }
}
