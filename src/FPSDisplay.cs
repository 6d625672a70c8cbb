/*
 * Shows smoothed frame time and frames per second as red text in the top-left corner, averaging in
 * Update and drawing in OnGUI.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour {
	private float deltaTime = 0.0f;
	
	void Update() {
		// Exponential moving average giving each new frame 10% weight: from 0.016 with a 0.026
		// frame it moves to 0.017 seconds.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI() {
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.fontStyle = FontStyle.Bold;
		style.normal.textColor = Color.red;
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
