/*
 * Draws a small on-screen box with ping from a ConnectionMonitoring found on enable, plus smoothed
 * frame time and frame rate.
 */
using UnityEngine;
using GalsaNia.Scripts.Services;

public class QuickStats : MonoBehaviour
{
	float deltaTime = 0.0f;

	private GUIStyle _style;
	
	private ConnectionMonitoring _connection;
	
	void OnEnable()
	{
		_connection = FindObjectOfType<ConnectionMonitoring>();
	}

	void Update()
	{
		// Moves a tenth of the way toward each new frame time, e.g. from 0 to 0.0016 after a 0.016
		// s frame, smoothing spikes.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		
		if (_style == null)
		{
			_style = new GUIStyle();
			
			Texture2D tex = new Texture2D(1, 1);
			Color color = new Color(0f, 0f, 0f, 1f);
			tex.SetPixel(0, 0, color);
			tex.Apply();
			
			_style.alignment = TextAnchor.LowerRight;
			_style.fontSize = h / 50;
			_style.normal.background = tex;
			_style.normal.textColor = new Color(0.5f, 0.5f, 0.2f, 1);
		}
		
		// Recomputed each call so text follows screen height: at 1080 pixels the font is 21 and
		// the box 54 high.
		_style.fontSize = h / 50;
		
		float boxHeight = h / 20;
		
		Rect rect = new Rect(w - w / 8, h - boxHeight * 2, w / 8, boxHeight);
		
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		
		string monitor = "No Monitoring";
		if (_connection != null)
		{
			monitor = _connection.CurrentPing.ToString();
		}
		
		string text = string.Format("Ping: {2} \n{0:0.0} ms ({1:0.} fps)", msec, fps, monitor);
		GUI.Label(rect, text, _style);
	}
}
