/*
 * Shows the frame time and frames per second in the top-left corner, with a version string below
 * them. The object deactivates itself in Start, so it draws only after something activates it
 * again.
 */
using UnityEngine;


public class FPSDisplay : MonoBehaviour
{

    float deltaTime = 0.0f;

    void Start()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Moving average: each frame closes 10% of the gap to the latest delta. For example, 0.02
        // with a 0.03 frame gives 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 50;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;

        if (fps > 30)
        {
            style.normal.textColor = Color.green;
        }
        else
        {
            style.normal.textColor = Color.red;
        }
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
        GUI.Label(new Rect(rect.x, rect.y + 50, rect.width, rect.height), Game.BasicInfo.VersionDev, style);
    }
}
