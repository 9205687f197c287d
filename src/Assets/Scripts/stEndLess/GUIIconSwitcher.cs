using UnityEngine;

// skrypt zmienia UvStart dla danego FastGUITexture na podana
// z tablicy
public class GUIIconSwitcher : MonoBehaviour {

    // tablica uvStart
    public Vector2[] IconsStartUV;

    // cachowanie aktualnego GUI
    private FastGUITextureC GUI;    

    // aktualny ID, zmienne publiczne
    public int IconID;

    int selected_id;

    void Start()
    {
        // cachowanie
        GUI = (FastGUITextureC) GetComponent(typeof(FastGUITextureC));

        selected_id = -1;
    }
	void Update ()
    {
        // czy zmieniono ikone
        if (selected_id != IconID
        && GUI && IconID>=0 && IconID < IconsStartUV.Length)
        {


            GUI.SetStartUV(IconsStartUV[IconID]);
            selected_id = IconID;
        }
	}
}
