/*
 * Measures frame rate from real time each frame and keeps a rolling average over the last 60
 * samples. After every full pass over the buffer it sets Application.targetFrameRate to 60 if the
 * average is at least 50, otherwise to 40.
 */
using UnityEngine;

public class FPS_Manager : MonoBehaviour {

	private float t;
	private float currFps;
	private float maxFps;
	private float minFps = 1000000f;
	private float[] FPSs;
	private int FPSIDX;

	private float sum;
	private float FPS_avg;

	private int FPS_Limit = 60;
	
	private bool active = true;

	// Use this for initialization
	void Start () {
		
		Application.targetFrameRate = FPS_Limit;

		FPSs = new float[FPS_Limit];
		for (int i=0; i<FPS_Limit; i++) {
			FPSs[i] = 0f;
		}

		sum = 0f;

	}

	// Update is called once per frame
	void Update () {

		if (!active) return;

		currFps = 1.0f / (Time.realtimeSinceStartup - t);
		t = Time.realtimeSinceStartup;

		// The old sample in this slot leaves the sum before the new one enters, so sum covers
		// exactly the buffer's samples; before the first full pass, empty slots count as 0.
		sum -= FPSs[FPSIDX];

		FPSs[FPSIDX] = currFps;

		sum += currFps;

		FPS_avg = sum / FPSs.Length;

		FPSIDX++;
		FPSIDX %= FPSs.Length;

		if (FPSIDX == 0) {
		
			if (FPS_avg >= 50) {
				Application.targetFrameRate = 60;
			}
			else {
				Application.targetFrameRate = 40;
			}

			active = true;

		}

	}

}
