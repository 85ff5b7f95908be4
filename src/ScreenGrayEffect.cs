/*
 * Camera post-effect that blits the frame through a circle grayscale or a full grayscale material,
 * with _Blend set from blend. Init must run first to build both materials; ChangeToGray and
 * ResumeColor then swap between them.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
[ExecuteInEditMode]
public class ScreenGrayEffect : MonoBehaviour
{
    public float blend;

    private Material material;
    private Material circleMaterial;

    private Material currentMaterial;

    private bool supportEffects;

    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        // Before Init, or when effects are unsupported, no material exists and the frame is copied
        // unchanged; a blend of exactly 0 does the same.
        if(currentMaterial == null)
        {
            Graphics.Blit(source, destination);
            return;
        }

        if(blend == 0)
        {
            Graphics.Blit(source, destination);
            return;
        }

        currentMaterial.SetFloat("_Blend", blend);

        Graphics.Blit(source, destination, currentMaterial);
    }

    public void Init()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            supportEffects = false;
            return;
        }

        supportEffects = true;

        material = new Material(Shader.Find("Hidden/Grayscale"));
        circleMaterial = new Material(Shader.Find("Hidden/CircleGrayscale"));

        currentMaterial = circleMaterial;
    }

    public void ChangeToGray()
    {
        if(!supportEffects)
        {
            return;
        }

        currentMaterial = material;

        // Re-enables the component in case it was turned off; ResumeColor leaves enabled as it is.
        enabled = true;
    }

    public void ResumeColor()
    {
        if(!supportEffects)
        {
            return;
        }

        currentMaterial = circleMaterial;
    }
}
