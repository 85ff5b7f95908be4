/*
 * Moves a ScrollRect's content back to the zero anchored position each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollRectReset : MonoBehaviour {

    private ScrollRect curScrollRect;

    void OnEnable () {
        ContentResetPos();
    }
	
	void Awake ()
    {
        // Awake runs before the first OnEnable, so the reference is set by then; without a
        // ScrollRect the reset does nothing.
        curScrollRect = transform.GetComponent<ScrollRect>();
    }

    public void ContentResetPos()
    {
        if(curScrollRect != null)
        {
            curScrollRect.content.anchoredPosition = Vector2.zero;
        }
    }
}
