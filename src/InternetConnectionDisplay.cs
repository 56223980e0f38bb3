/*
 * Draws a 50-pixel square whose left edge sits at the horizontal screen centre, 100 pixels from
 * the top. It is green when any network reachability is reported and red otherwise. The object
 * deactivates itself in Start, so it draws only after being activated again.
 */
using UnityEngine;

public class InternetConnectionDisplay : MonoBehaviour
{
    Texture2D backgroundTexture;
    GUIStyle textureStyle;

    void Start()
    {
        // A white background, so the box takes the colour of the GUI tint.
        backgroundTexture = Texture2D.whiteTexture;
        textureStyle = new GUIStyle();
        textureStyle.normal.background = backgroundTexture;
        gameObject.SetActive(false);
    }

    void OnGUI()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            DrawRect(new Rect(Screen.width / 2, 100, 50, 50), Color.green);
        }
        else
        {
            DrawRect(new Rect(Screen.width / 2, 100, 50, 50), Color.red);
        }
    }

    public void DrawRect(Rect position, Color color, GUIContent content = null)
    {
        // The tint is saved and restored so later OnGUI drawing isn't coloured.
        var backgroundColor = GUI.backgroundColor;
        GUI.backgroundColor = color;
        GUI.Box(position, content ?? GUIContent.none, textureStyle);
        GUI.backgroundColor = backgroundColor;
    }
}
