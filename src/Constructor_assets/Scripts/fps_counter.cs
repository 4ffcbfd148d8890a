using UnityEngine;
using UnityEngine.UI;
public class fps_counter : MonoBehaviour {

	Text tex;
	float accum   = 0; // FPS accumulated over the interval
	float frames  = 0; // Frames drawn over the interval
	float timeleft; // Left time for current interval
	float updateInterval = 0.5f;

	// Use this for initialization
	void Awake () {
		tex = GetComponent<Text> ();
		timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update () {
		timeleft -= Time.deltaTime;
		// Sums the frame rate for each frame, scaled by timeScale; dividing by frames gives the
		// mean, e.g. 30 frames at 60 each give 60.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		// The label refreshes only once per updateInterval (0.5 s), and the sums restart
		// afterwards.
		if (timeleft <= 0 ) {
			tex.text = "FPS: " + (accum/frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		
		}
		if (accum/frames < 20) { tex.color = Color.red; }
		if (accum/frames >= 20 && accum/frames < 30) { tex.color = Color.yellow; }
		if (accum/frames > 30) { tex.color = Color.green; }
	}
}
