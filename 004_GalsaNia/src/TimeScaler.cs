using UnityEngine;

/// <summary>
/// Debug helper that sets the global Time.timeScale from the inspector value on every frame.
/// </summary>
public class TimeScaler : MonoBehaviour
{
	[Range(0.0f, 10.0f)]
	public float TimeScale = 1.0f;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Written every frame, so any other script that changes Time.timeScale is overridden while
		// this component is enabled.
		Time.timeScale = TimeScale;
	}
}
