using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public enum LevelType
{
    ClueLevel,
    StoryLevel,
    EndlessLevel,
}

/// <summary>
/// The lenses of a level: views side by side, lensWidth apart, that the camera pans between.
/// Lens 0 is the far left; mainLens is the one the level starts on and returns to.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public LevelType levelType = LevelType.ClueLevel;
    public Transform moveTransform;
    public int lensNum = 1;
    public int mainLens;
    public float lensWidth = 11f;
    public float moveTime = 1f;

    int curLens;
    List<float> lensPosX = new List<float>();

    private static LevelManager instance;
    public static LevelManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<LevelManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        if (moveTransform == null)
        {
            moveTransform = Camera.main.transform;
        }
        var mainX = moveTransform.position.x;
        for (int i = 0; i < lensNum; i++)
        {
            lensPosX.Add(mainX + (i - mainLens) * lensWidth);
        }
        curLens = mainLens;
    }

    void Start()
    {
        // InGameViewModel counts lenses from 1 at the far right.
        var inGame = FindObjectOfType<InGameViewModel>();
        if (inGame != null)
        {
            inGame.InitLens(lensNum - curLens, lensNum);
        }
    }

    public void LeftShift()
    {
        if (curLens > 0)
        {
            MoveTo(curLens - 1);
        }
    }

    public void RightShift()
    {
        if (curLens < lensNum - 1)
        {
            MoveTo(curLens + 1);
        }
    }

    /// <summary>
    /// Pans back to the main lens, so that what happens there is in view.
    /// </summary>
    public void MoveMainLen()
    {
        MoveTo(mainLens);
        var inGame = FindObjectOfType<InGameViewModel>();
        if (inGame != null)
        {
            inGame.InitLens(lensNum - curLens, lensNum);
        }
    }

    void MoveTo(int lens)
    {
        curLens = lens;
        moveTransform.DOMoveX(lensPosX[lens], moveTime);
    }
}
