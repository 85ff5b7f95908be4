/*
 * Drives a CanvasGroup's alpha along an AnimationCurve over a Timer each time the object is
 * enabled or TriggerFadeIn is called. Both reset the timer and set alpha to zero, and Update then
 * samples the curve every frame until the timer ends.
 */
using UnityEngine;

public class CanvasGroupFadeIn : MonoBehaviour
{
    public AnimationCurve curve;
    public float duration = 0.5f;
    public CanvasGroup canvasGroup;

    private Timer timer;
    private bool enableFade;

    private void Awake()
    {
        // duration is read only here, so changing it after Awake does not change the timer.
        timer = new Timer(duration, false);
    }

    private void OnEnable()
    {
        enableFade = true;
        timer.Reset();
        canvasGroup.alpha = 0f;
    }

    private void OnDisable()
    {

    }

    private void Update()
    {
        if (!enableFade)
        {
            return;
        }

        timer.Update();

        canvasGroup.alpha = curve.Evaluate(timer.NormalizedTime);

        if (timer.IsEnd)
        {
            enableFade = false;
        }
    }

    public void TriggerFadeIn()
    {
        enableFade = true;
        timer.Reset();
        canvasGroup.alpha = 0f;
    }
}
