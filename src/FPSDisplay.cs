/*
 * Shows an on-screen frame-time and FPS readout, smoothing deltaTime in Update and drawing the
 * text in OnGUI.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    void Update()
    {
        // Exponential moving average that moves 10% toward the latest frame time each frame; for
        // example, 0.02 + (0.03 − 0.02) × 0.1 = 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // Font size is 1/25 of screen height with integer division; for example, 1080 gives 43.
        style.fontSize = h * 2 / 50;
        style.normal.textColor = new Color(255f, 255f, 255.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
