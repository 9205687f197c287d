/*
 * At Awake, picks the GUITexture's image by exact screen resolution; 320x480 shares the 640x960
 * image, and any other resolution keeps the texture assigned in the scene.
 */
using UnityEngine;

public class Background : MonoBehaviour {
	public Texture T1536x2048;
	public Texture T768x1024;
	public Texture T640x1136;
	public Texture T640x960;
	
	public GUITexture texture;
	
	void Awake () 
	{
		if((Screen.width == 640 && Screen.height == 960) || (Screen.width == 320 && Screen.height == 480))
		{
			texture.texture = T640x960;
		}
		
		if(Screen.width == 640 && Screen.height == 1136)
		{
			texture.texture = T640x1136;
		}
		
		if(Screen.width == 768 && Screen.height == 1024)
		{
			texture.texture = T768x1024;
		}
		
		if(Screen.width == 1536 && Screen.height == 2048)
		{
			texture.texture = T1536x2048;
		}
	}
}
