/*
 * Animation end callbacks: the first plays a click and hides Kontrolki, and the second opens a web
 * page when PromoSpawner allows it.
 */
using UnityEngine;

public class AnimsManager : MonoBehaviour {
	
	public GameObject Kontrolki;
	


	public void Anim1End(){
		
		Sounds.instance.click_out.Play();
		
		this.Kontrolki.GetComponent<Animation>().Play("hide");
	}

	public void Anim2End(){
		
		if(PromoSpawner.instance.openWWW)
			IDTools.OpenWWW("market://search?q=pname:pl.lorlarix.CanKnockdown2");
	}



}
