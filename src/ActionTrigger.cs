/*
 * Runs a one-shot scene change configured in the Inspector: TriggerAction deactivates and
 * activates listed GameObjects, fades sprites, and starts DOTween local moves and single jumps,
 * each optionally deferred through ToolHelper.DelayCallBack.
 */
using DG.Tweening;
using UnityEngine;

public class ActionTrigger : MonoBehaviour
{
    public GameObject[] HideGameObject;
    public GameObject[] ShowGameObject;

    [System.Serializable]
    public class MoveObj
    {
        public Transform targetObj;
        public Vector2 tarPos;
        public float moveTime;
        public bool isDelay;
        public float delayTime;
    }

    [System.Serializable]
    public class JumpObj
    {
        public Transform targetObj;
        public Vector2 tarPos;
        public float durTime;
        public float jumpPower;
        public bool isDelay;
        public float delayTime;
    }

    [System.Serializable]
    public class ShowFadeObj
    {
        public SpriteRenderer targetObj;
        public float targetValue;
        public float durTime;
    }

    public ShowFadeObj[] showFadeObjs;
    public MoveObj[] moveObjs;
    public JumpObj[] jumpObjs;

    /// <summary>
    /// Set on the first TriggerAction call and never cleared, so every later call returns at once.
    /// </summary>
    bool isTrigger;
    public void TriggerAction()
    {
        if (isTrigger)
            return;

        isTrigger = true;

        foreach (GameObject go in HideGameObject)
        {
            // activeInHierarchy is false when a parent is inactive, so such an object is skipped
            // here but still gets SetActive(true) in the show loop.
            if (go.activeInHierarchy)
                go.SetActive(false);
        }

        foreach (GameObject go in ShowGameObject)
        {
            if (!go.activeInHierarchy)
                go.SetActive(true);
        }

        foreach (ShowFadeObj obj in showFadeObjs)
        {
            // Activating the sprite's GameObject first keeps the DOFade alpha tween toward
            // targetValue visible.
            obj.targetObj.gameObject.SetActive(true);
            obj.targetObj.DOFade(obj.targetValue, obj.durTime);
        }

        foreach (MoveObj obj in moveObjs)
        {
            if (obj.isDelay)
            {
                // The foreach variable is fresh each iteration, so every delayed callback moves
                // its own entry after delayTime.
                ToolHelper.DelayCallBack(() =>
                {
                    obj.targetObj.DOLocalMove(obj.tarPos, obj.moveTime);
                }, obj.delayTime);
            }
            else
            {
                obj.targetObj.DOLocalMove(obj.tarPos, obj.moveTime);
            }
        }

        foreach (JumpObj obj in jumpObjs)
        {
            if (obj.isDelay)
            {
                ToolHelper.DelayCallBack(() =>
                {
                    // The 1 requests a single jump of height jumpPower ending at tarPos, with z
                    // taken as 0 from the Vector2.
                    obj.targetObj.DOLocalJump(obj.tarPos, obj.jumpPower, 1, obj.durTime);
                }, obj.delayTime);
            }
            else
            {
                obj.targetObj.DOLocalJump(obj.tarPos, obj.jumpPower, 1, obj.durTime);
            }

        }


    }


}
