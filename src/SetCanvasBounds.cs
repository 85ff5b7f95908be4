/*
 * Converts a screen-pixel rectangle into normalized anchors and applies them to every listed
 * panel; the rectangle built here covers the whole screen.
 */
using UnityEngine;

/// <summary>
/// 全面屏一些界面上下位置锚点下移
/// </summary>
public class SetCanvasBounds : MonoBehaviour
{
    public RectTransform[] panels;
    Rect lastSafeArea = new Rect(0, 0, 0, 0);
    Rect GetSafeArea()
    {
        float x = 0;
        float y = 0;
        float w = Screen.width;
        float h = Screen.height;
        return new Rect(x, y, w, h);
    }
    void Start()
    {

    }

    void ApplySafeArea(Rect area)
    {
        var min = area.position;
        var max = area.position + area.size;

        // Dividing by the screen size maps pixels to 0..1 anchor space; a full-screen rect gives
        // anchors (0,0) and (1,1).
        min.x /= Screen.width;
        min.y /= Screen.height;
        max.x /= Screen.width;
        max.y /= Screen.height;
        foreach (var item in panels)
        {
            item.anchorMin = min;
            item.anchorMax = max;
        }

        lastSafeArea = area;
    }
}
