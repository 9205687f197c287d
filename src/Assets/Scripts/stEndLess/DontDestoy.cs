using UnityEngine;

// glowny obiekt istniejacy dlugo

public class DontDestroy : MonoBehaviour
{

    bool resume_audio;
	void Start () 
    {
        DontDestroyOnLoad(this); // dont destroy between scene 
		
		resume_audio = false;
	}
	
    // ON Pause Application
	void OnApplicationPause(bool pause)
    {
        // when Pause
		if (pause) 
        {
	  		if (GetComponent<AudioSource>())
            {
		  		if (GetComponent<AudioSource>().isPlaying)
                {
					resume_audio = true;
				}
			}
		}
		else // when re-run application
        {
	  	    if (GetComponent<AudioSource>())
            {
		  		if (resume_audio) 
                {
					GetComponent<AudioSource>().Play();
					resume_audio = false;
				}
			}
		}
	}

}
