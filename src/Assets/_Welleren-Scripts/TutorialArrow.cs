/*
 * Animates a tutorial arrow: the head slides from the origin to its placed local position, and the
 * line follows it and fades in along its length. KillMe fades the line out and destroys the
 * object.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {

	public GameObject ArrowHead;
	public LineRenderer Line;

    private float fade_dir = 0;
	private float fade = 1;

	private Vector3 Target;

	private float target_timer = 0;

	// Use this for initialization
	void Start () {

		// The head's placed position becomes the target and the head starts at the origin.
		Target = ArrowHead.transform.localPosition;
		ArrowHead.transform.localPosition = Vector3.zero;

	}
	
	// Update is called once per frame
	void Update () {

		ArrowHead.transform.localPosition = Vector3.Lerp(Vector3.zero, Target*1.0f, target_timer);
        // Steps 0.05 per frame, so the head reaches its target after 20 frames; Lerp clamps beyond
        // that.
        target_timer += 0.05f;

        Line.SetPosition(1, ArrowHead.transform.localPosition);
        float t = ArrowHead.transform.localPosition.magnitude;

        // The line end is fully opaque once the head is 25 or more units out, while the start
        // stays transparent.
        t = Mathf.Clamp(t, 0, 25)/25;

        Color c1 = Color.white;
        Color c2 = Color.white;

        c1.a = 0 * fade;
        c2.a = t * fade;

        Line.SetColors(c1, c2);

		#region Fade planel

		fade += fade_dir;
		fade = Mathf.Clamp01(fade);
		
		#endregion

    }

    public void KillMe(){
		
		// fade drops 0.05 per frame and reaches 0 after 20 frames.
		fade_dir = -0.05f;
		Destroy(gameObject, 1.0f * Time.timeScale);
	}
}
