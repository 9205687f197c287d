using UnityEngine;

public class Sounds : MonoBehaviour {
	
	public static Sounds instance;
	
	// audio zrodla
	public AudioSource click_in;		// rozpoczecie nacisniecia przycisku
	public AudioSource click_out;		// zaznaczenie przycisku
	public AudioSource wall_wood_hit;
	
	void Awake()
	{
		instance = this;
	}
	
}
