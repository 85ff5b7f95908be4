/*
 * Starts a particle system whenever its object is enabled. It also offers static helpers that show
 * and restart an effect object, or stop it and hide it.
 */
using UnityEngine;

/// <summary>
/// 特效控制脚本，通常挂载在特效上，一旦象特效分发控制信号，特效由它控制
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemPlayHelper : MonoBehaviour
{
    public enum PlayTrigger
    {
        Enable,
    }

    public PlayTrigger playTrigger = PlayTrigger.Enable;

    ParticleSystem fx;

    /// <summary>
    /// Caches the component on first read; Unity's bool test also treats a destroyed component as
    /// missing, which triggers a new lookup.
    /// </summary>
    public ParticleSystem Fx
    {
        get
        {
            if (!fx) return fx = GetComponent<ParticleSystem>();

            return fx;
        }
    }

    void OnEnable()
    {
        if (playTrigger == PlayTrigger.Enable) Fx.Play();
    }
    
    /// <summary>
    /// 统一播放一个特效
    /// 1.特效放在目标指定位置的子物体上，初始状态时关掉
    /// 2.通过接口负责播放特效
    /// </summary>
    public static void PlayFx(ParticleSystem fx, bool play)
    {
        if (fx == null) return;

        // Clear before Play restarts the effect without leftover particles; when stopping, Clear
        // removes live particles before the object is hidden.
        if (play)
        {
            fx.gameObject.SetActive(true);
            fx.Clear();
            fx.Play();
        }
        else
        {
            fx.Stop();
            fx.Clear();
            fx.gameObject.SetActive(false);
        }
    }

    public static void PlayFx(GameObject fx, bool play)
    {
        if (fx == null)
        {
            return;
        }

        // An object without a ParticleSystem is left untouched, including its active state.
        var ps = fx.GetComponent<ParticleSystem>();
        if (ps == null)
        {
            return;
        }

        if (play)
        {
            fx.SetActive(true);
            ps.Clear();
            ps.Play();
        }
        else
        {
            ps.Stop();
            ps.Clear();
            fx.SetActive(false);
        }
    }
}
