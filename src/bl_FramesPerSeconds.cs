/*
 * Shows a smoothed frame time and frame rate in a UI text every frame.
 */
using UnityEngine;
using UnityEngine.UI;
public class bl_FramesPerSeconds : MonoBehaviour
{
    [SerializeField] private Text FPSText;
	float deltaTime = 0.0f;
	void Update()
	{
        if (FPSText == null) return;
		// Moving average: each frame moves 10% toward the latest delta, e.g. 0.02 toward 0.01
		// gives 0.019.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
        FPSText.text = string.Format("{0:0.0} ms ({1:0.} FPS)", msec, fps).ToUpper();
	}
}
