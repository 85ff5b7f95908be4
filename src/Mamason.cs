using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The square-dance aunties (dama): each one is a child object whose Animator sits on a child of
/// it. frontDama is the one dancing in front.
/// </summary>
public class Mamason : MonoBehaviour
{
    public GameObject frontDama;

    public List<Animator> DamaAnims { get; private set; }

    void Awake()
    {
        DamaAnims = new List<Animator>(GetComponentsInChildren<Animator>(true));
    }

    public void PlayAnimation(string trigger)
    {
        foreach (var anim in DamaAnims)
        {
            anim.SetTrigger(trigger);
        }
    }

    public void HideFrontDama()
    {
        frontDama.SetActive(false);
    }

    /// <summary>
    /// Every auntie turns to face the other way.
    /// </summary>
    public void TurnRound()
    {
        foreach (var anim in DamaAnims)
        {
            anim.transform.parent.rotation = Quaternion.Euler(0, 180, 0);
        }
    }
}
