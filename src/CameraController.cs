/*
 * At start, enlarges an orthographic camera's size when the visible width falls below the
 * 10.8-unit reference width, and then raises it by 1.2 units.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    const float devHeight = 19.2f;
    const float devWidth = 10.8f;

    void Start()
    {
        float verticalSize = gameObject.GetComponent<Camera>().orthographicSize;
        float aspect = UnityEngine.Screen.width * 1f / UnityEngine.Screen.height;

        //计算当前视口宽度
        if (verticalSize * 2 * aspect < devWidth)
        {
            // Example: size 9.6 at aspect 0.45 gives width 8.64, below 10.8, so the size becomes
            // 10.8 / 0.9 = 12.
            verticalSize = devWidth / (2 * aspect);
            gameObject.GetComponent<Camera>().orthographicSize = verticalSize;
            transform.position += new Vector3(0, 1.2f, 0);
        }
    }
}
