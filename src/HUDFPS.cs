using UnityEngine;

public class HUDFPS : MonoBehaviour {

	public float updateInterval = 0.5f;
	public bool showFPS = true;

	private float accum = 0.0f; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	/// <summary>
	/// Caps the frame rate at 60 for the whole app.
	/// </summary>
	void Start()
	{
		Application.targetFrameRate = 60;
		
		if( !GetComponent<GUIText>() )
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;

		if( !showFPS )
		{	gameObject.SetActive(false);
		}
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Sums per-frame rates scaled by timeScale, so at 50 frames/s and scale 1 each frame adds
		// 50; paused time adds 0.
		accum += Time.deltaTime > 0 ? Time.timeScale/Time.deltaTime : 0;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);

			GetComponent<GUIText>().text = format;
			
			// Below 10 red, below 30 yellow, else green.
			if( fps < 10 )
			{	GetComponent<GUIText>().material.color = Color.red; }
			else
			{ 
				if( fps < 30 )
					GetComponent<GUIText>().material.color = Color.yellow;
				else
					GetComponent<GUIText>().material.color = Color.green;
			}

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
