/*
 * Shows smoothed frame time and frame rate: each frame moves the average 10% toward the new delta,
 * so 0.020 and a 0.010 frame give 0.019.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    public Text textFPS;

    void Update()
    {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        textFPS.text = text;
    }
}
