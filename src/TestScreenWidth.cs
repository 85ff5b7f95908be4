/*
 * Moves a transform between evenly spaced horizontal stops in response to the arrow keys.
 * InitLensPsoX precomputes the stops and snaps to the starting one. LeftShift and RightShift step
 * curLenIndex and tween X to the negated stop over one second.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class TestScreenWidth : MonoBehaviour
{
    public Transform moveTransform;
    public int lenNum;
    public int curLenIndex;
    List<float> moveList = new List<float>();


    void Start()
    {
        InitLensPsoX();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            LeftShift();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow)) {
            RightShift();
        }
    }

    void LeftShift()
    {
        // These guards keep curLenIndex within 0 to lenNum − 1.
        if (curLenIndex > 0)
        {
            curLenIndex--;
            moveTransform.DOMoveX(-moveList[curLenIndex], 1);
        }
        else
        {
            Debug.Log("We're already on the far left");
        }
    }
    void RightShift()
    {
        if (curLenIndex < lenNum-1)
        {
            curLenIndex++;
            moveTransform.DOMoveX(-moveList[curLenIndex], 1);
        }
        else
        {
            Debug.Log("We're already on the far right");
        }
    }

    void InitLensPsoX()
    {
        for (int i = 0; i < lenNum; i++)
        {
            // Stops are 11 units apart. With lenNum 3 they are 0, 11 and 22, and index 2 places X
            // at −22.
            moveList.Add(11*i);
        }
        // Setup
        curLenIndex = Mathf.Min(1, lenNum - 1);
        // The start index is 1, or 0 when there is only one stop. A lenNum of 0 gives −1, so
        // positioning is skipped.
        if (curLenIndex < 0)
        {
            return;
        }
        var pos = moveTransform.position;
        moveTransform.position = new Vector3(-moveList[curLenIndex], pos.y, pos.z);
    }
}
