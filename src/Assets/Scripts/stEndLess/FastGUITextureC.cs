using UnityEngine;

// te skrypty dziedzicza po dodaniu MeshFilter oraz MeshRenderer
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class FastGUITextureC : MonoBehaviour {
	
	public enum eZaczepienie { LewyGorny, PrawyGorny, LewyDolny, PrawyDolny, Center };
	
		
	public Vector2 UvStart = new Vector2();
	public Vector2 UvWidth = new Vector2();
	
	
    public Vector2 Pozycja = new Vector2();         // pozycja
    public Vector2 Wymiary = new Vector2();         // dlugosci

    public eZaczepienie Zaczepienie;                // rodzaj zaczepienia tekstury
                                                    // od wyboru tego zalezy jak wyznaczane sa rozmiary

    private Vector3[]           newVertices;    // wierzcholki
    private Vector3[]           newNormals;     // normalne
    private Color[]             newColors;      // kolory
    private int[]               newTriangles;   // trojkaty
    private Vector2[]           newUVs;         // UV

    private Mesh                mesh;           // mesh
    
    // wartosc na poczatku programu, odpowiada 0
    private float org_pos;

    // budowa mesha przy starcie
	void Awake()
    {
        Build();
    }

    // funkcja budujaca GUI 
    public void Build()
    {
		// inicjacja tablic vertexow
        newVertices = new Vector3[4];
        newNormals = new Vector3[4];
        newUVs = new Vector2[4];
        newTriangles = new int[6];

        // ustawianie kolorów
        newColors = new Color[4];
        newColors[0] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        newColors[1] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        newColors[2] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        newColors[3] = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // ustawianie trojkatow
        newTriangles[0] = 0;
        newTriangles[1] = 1;
        newTriangles[2] = 3;

        newTriangles[3] = 1;
        newTriangles[4] = 2;
        newTriangles[5] = 3;

        // create new mesh
        if (!mesh)
        {
            mesh = new Mesh();
            (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = mesh;
        }

        mesh.Clear();
		
		mesh.vertices = newVertices;
		mesh.normals = newNormals;
		
		UpdateColors(1);
		UpdateSize();
		UpdateUVs();

        mesh.subMeshCount = 1;
        mesh.SetTriangles(newTriangles, 0);

        // Recalc
        mesh.RecalculateBounds();
    }

    // funkcja ustawia pozycje startową
    public void SetStartUV(Vector2 startUV)
	{
        // ustawiamy wartosc globalna i wykonujemy na niej modyfikacje UV
		UvStart = startUV;			
		UpdateUVs();
    }
    
    // funkcja modyfikuje UV na podstawie UvStart i Uv Width
	public void UpdateUVs()
    {
        // aktualizacja tablicy UV
		newUVs[0] = new Vector2(UvStart.x,1.0f - UvStart.y);
		newUVs[1] = new Vector2(UvStart.x+UvWidth.x,1.0f - UvStart.y);
		newUVs[2] = new Vector2(UvStart.x+UvWidth.x,(1.0f -UvStart.y) - UvWidth.y);
		newUVs[3] = new Vector2(UvStart.x,(1.0f -UvStart.y) - UvWidth.y);
		
        // aktualizacja w mesh
		mesh.uv = newUVs;
    }

    // aktualizacja koloru
	public void UpdateColors(float alpha)
    {
        // kazdy z wierzcholkow
		newColors[0].a = alpha;
		newColors[1].a = alpha;
		newColors[2].a = alpha;
		newColors[3].a = alpha;
		
		mesh.colors = newColors;
		
    }


    // funkcja naniesie modyfikacje z Pozycja i wymiar do obiektu
    public void UpdateSize()
    {
		// najpierw zalonzenie ze zaczepiamy w lewym gornym rogu
		newVertices[0] = new Vector3(0.0f, 0.0f, 0.0f);
		newVertices[1] = new Vector3(Wymiary.x, 0.0f, 0.0f);
		newVertices[2] = new Vector3(Wymiary.x, -Wymiary.y, 0.0f);
        newVertices[3] = new Vector3(0.0f, -Wymiary.y, 0.0f);
		
		// rzeczywista poyzcja zaczepienia
		Vector2 zaczepienie = Pozycja;
		
		// w zaleznosci od zaczepienia kalkulujemy rzeczywista pozycje
		switch (Zaczepienie)
        {
			case eZaczepienie.Center:
				
				zaczepienie.x -= Wymiary.x / 2.0f;
				zaczepienie.y += Wymiary.y / 2.0f;
				break;
			
			case eZaczepienie.PrawyGorny:
				
				zaczepienie.x -= Wymiary.x;
				break;
			
			case eZaczepienie.LewyDolny:
				
				zaczepienie.y += Wymiary.y;
				break;
				

			case eZaczepienie.PrawyDolny:
				
				zaczepienie.x -= Wymiary.x;
				zaczepienie.y += Wymiary.y;
				break;

		}

		// przesuwamy wierzcholki do ustalonego miejsca
		newVertices[0].x +=zaczepienie.x;
		newVertices[0].y +=zaczepienie.y;
		
		newVertices[1].x +=zaczepienie.x;
		newVertices[1].y +=zaczepienie.y;

		newVertices[2].x +=zaczepienie.x;
		newVertices[2].y +=zaczepienie.y;
			
		newVertices[3].x +=zaczepienie.x;
		newVertices[3].y +=zaczepienie.y;
		
		mesh.vertices = newVertices;
		
    }

    void OnDrawGizmosSelected()
    {
		Build();
    }
}
