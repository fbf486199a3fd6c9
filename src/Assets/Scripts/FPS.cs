using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
	// Attach this to a UI Text to make a frames/second indicator.
	//
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	//
	// It is also fairly accurate at very low FPS counts (<10).
	// We do this not by simply counting frames per interval, but
	// by accumulating FPS for each frame. This way we end up with
	// correct overall FPS even if the interval renders something like
	// 5.5 frames.

	private Text fpsCounter;


	public float  updateInterval = 0.5F;
	
	private float accum   = 0F; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	void  Start()
	{	
		// Needs a Text on this same object.
		fpsCounter = GetComponent<Text>();

		timeleft = updateInterval;  
	}
	
	void  Update()
	{
		timeleft -= Time.deltaTime;
		// The per-frame rate is scaled by timeScale. For example, deltaTime 0.02 at timeScale 1
		// adds 50, and while paused (timeScale 0) the frame adds nothing but still counts.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update text and start new interval
		if( timeleft <= 0.0 )
		{
			// display whole frames per second
			float fps = accum/frames;
			// "{0:0}" rounds to a whole number, so 59.6 shows as "60 FPS".
			string format = string.Format("{0:0} FPS",fps);
			fpsCounter.text = format;

			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
