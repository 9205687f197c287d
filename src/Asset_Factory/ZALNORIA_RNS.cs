using UnityEngine;

/// <summary>
/// Pojedyñczy wêze³ w dowolnej œcie¿ce RNS
/// </summary>
public class ZALNORIA_RNSData
{
/// <summary>
/// Pozycja i prêdkoœæ (wektor styczny) wêz³a
/// </summary>
public Vector3 position, velocity;

/// <summary>
/// Odleg³oœæ do nastêpnego wêz³a
/// </summary>
public float distance;

/// <summary>
/// Globalna macierz wêz³a
/// </summary>
public Matrix4x4 matrix;
}

/// <summary>
/// Ten komponent wizualizuje i operuje œcie¿k¹ RNS (Rail Node Spline), która podobna jest do œcie¿ki Bezier. <para> 
/// W odró¿nieniu od œcie¿ki Bezier punkty pomocnicze wzglêdem punktu na krzywej s¹ ustawiane przez program samodzielnie na podstawie wzglêdnego po³o¿enia punktu znajduj¹cego siê miêdzy dwoma s¹siaduj¹cymi punktami. <para> 
/// Na tej podstawie interpolowane s¹ punkty pocz¹tkowe i koñcowe wektory na krzywej. </para>
/// </summary>
public class ZALNORIA_RNS : MonoBehaviour
{
/// <summary>
/// Czy obiekt bêdzie mia³ narysowan¹ œcie¿kê w widoczku Scene?
/// </summary>
public bool _DrawPath = true;

/// <summary>
/// Czy obiekt bêdzie mia³ narysowane wêz³y (punkty poczatkowe i koñcowe interpolacji) w widoczku Scene?
/// </summary>
public bool _DrawNodes = true;

/// <summary>
/// Kolor, w którym rysowana jest œcie¿ka i wêz³y
/// </summary>
public Color m_drawColor = Color.green;

/// <summary>
/// Szerokoœæ bry³y linii renderuj¹cej
/// </summary>
public float _MeshWidth = 0.1f;

/// <summary>
/// Odleg³oœæ pomiêdzy wierzcho³ami u¿ywanych przez generator bry³y linii renderuj¹cej
/// </summary>
public float _MeshStep = 0.1f;

/// <summary>
/// Iloœæ zastosowañ dodatkowego filtra wyg³adzaj¹cego œcie¿kê.<para>
/// Im wiêsza wartoœæ przypisana do tej zmiennej, tym wyg³adzony jest tor teoretyczny, ale tym bardziej oddalony od toru wyznaczonego przez definiowane wêz³y. 
/// </para>
/// </summary>
[Range(0, 5)]
public int _SmoothIterations;

/// <summary>
/// Je¿eli zaznaczone, bry³a Mesh bêdzie wygenerowana na starcie aplikacji.
/// </summary>
public bool _GenerateMeshOnStart;

/// <summary>
/// Tryb mappowania tekury na powierzchni mesha linii renderuj¹cej
/// <para>ERNSMapping.CONTINUOUS - mapping ci¹g³y, </para>
/// <para>ERNSMapping.SECTIONS - rozbity na sekcje wg parametrów: _Section1UV, _Section2UV, _Section2Interval </para>
/// </summary>
public ZALNORIA_Enums.ERNSMapping _TextureMapping;

/// <summary>
/// Parametry sekcji poziomej linii renderuj¹cej
/// </summary>
public Rect _Section1UV;

/// <summary>
/// Parametry sekcji pionowej linii, przerwy opcjonalne
/// </summary>
public Rect _Section2UV;

/// <summary>
/// Co ile segmentów wybierane jest mapowanie sekcji pionowej linii
/// </summary>
public int _Section2Interval;

/// <summary>
/// Tablica wêz³ów œcie¿ki.
/// </summary>
private ZALNORIA_RNSData[] m_Nodes = new ZALNORIA_RNSData[0];

/// <summary>
/// Próbka wzglêdnego po³o¿enia, stosowana przy testach danych zwrotnych
/// </summary>
private float m_fTestPosition = 0;

/// <summary>
/// Publiczna referencja do d³ugoœci œcie¿ki.
/// </summary>
private float maxDistance;

public float MaxDistance
{
	get { return maxDistance; }
}

/// <summary>
/// Liczba wêz³ów stosowana przy obliczeniach.
/// </summary>
private int nodeCount = 0;

/// <summary>
/// Pomocnicza macierz stosowana do interpolacji Hermit'a.
/// </summary>
private Matrix4x4 hermite;

/// <summary>
/// Referencja do utworzonego mesha.
/// </summary>
private Mesh m_Mesh;
	
	
void Awake () 
{
	Init();
	
	if (_GenerateMeshOnStart) 
		GenerateMesh();
}

/// <summary>
/// Interpoluj¹ca krzywizny ³¹czy powierzchnie interpolacji Hermit'a
/// </summary>
/// <param name="startPos">Pozycja pocz¹tkowa</param>
/// <param name="startVel">Prêdkoœæ pocz¹tkowa</param>
/// <param name="endPos">Pozucja koñcowa</param>
/// <param name="endVel">Prêdkoœæ koñcowa</param>
/// <param name="time">Czas</param>
/// <returns>Pozycja interpolowana mierzona z czasen</returns>
private Vector3 GetPositionOnCubic(Vector3 startPos, Vector3 startVel, Vector3 endPos, Vector3 endVel, float time)
{
	Matrix4x4 p = new Matrix4x4();
	p.SetRow(0, startPos);
	p.SetRow(1, endPos);
	p.SetRow(2, startVel);
	p.SetRow(3, endVel);
	
	p = hermite * p;
	
	Vector4 Time = new Vector4(time * time * time, time * time, time, 1);
	return p.transpose * Time;
}

/// <summary>
/// Interpoluj¹ca krzywizny ³¹czy powierzchnie interpolacji Hermit'a
/// </summary>
/// <param name="node">Punkty krzywej</param>
/// <param name="time">Czas</param>
/// <returns>Pozycja interpolowana mierzona z czasen</returns>
private Vector3 GetPositionOnCubic(ZALNORIA_RNSData node, float time)
{
	Vector4 timeVec = new Vector4(time * time * time, time * time, time, 1);
	return node.matrix * timeVec;
}

/// <summary>
/// Metoda wyznaczaj¹ca macierz interpolacji wêz³a
/// </summary>
/// <param name="currNode">Bie¿¹cy wêze³</param>
/// <param name="nextNode">Nastêpny wêze³</param>
private void CalcMatrixNode(ZALNORIA_RNSData currNode, ZALNORIA_RNSData nextNode)
{
	Vector3 v1 = currNode.velocity * currNode.distance;
	Vector3 v2 = nextNode.velocity * currNode.distance;
	currNode.matrix = new Matrix4x4();
	currNode.matrix.SetRow(0, currNode.position);
	currNode.matrix.SetRow(1, nextNode.position);
	currNode.matrix.SetRow(2, v1);
	currNode.matrix.SetRow(3, v2);
	currNode.matrix = (hermite * currNode.matrix).transpose;
}

/// <summary>
/// Wyznaczenie macierzy Hermit'a
/// </summary>
public void Init()
{
	hermite.SetRow(0, new Vector4(2, -2, 1, 1));
	hermite.SetRow(1, new Vector4(-3, 3, -2, -1));
	hermite.SetRow(2, new Vector4(0, 0, 1, 0));
	hermite.SetRow(3, new Vector4(1, 0, 0, 0));
	
	m_Nodes = new ZALNORIA_RNSData[transform.childCount];
	nodeCount = 0;
		
	for (int i = 0; i < transform.GetChildCount(); ++i)
	{
		Transform child = transform.GetChild(i);
		AddNode(child.position);
	}
		
	if (nodeCount > 1)
	{
		BuildSpline();
		
		for (int i = 0; i < m_Nodes.Length - 1; ++i)
		CalcMatrixNode(m_Nodes[i], m_Nodes[i + 1]);
	}
}

/// <summary>
/// Wyznaczenie punktu poczatkowego interpolacji
/// </summary>
private void AddNode(Vector3 pos)
{
	ZALNORIA_RNSData node = new ZALNORIA_RNSData();
	
	if (nodeCount == 0)
		maxDistance = 0;
	else
	{
		m_Nodes[nodeCount - 1].distance = (m_Nodes[nodeCount - 1].position - pos).magnitude;
		maxDistance += m_Nodes[nodeCount - 1].distance;
	}

	node.position = pos;
	m_Nodes[nodeCount] = node;
	nodeCount++;
}

/// <summary>
/// Wykreœlanie œcie¿ki œwietlnej
/// </summary>
/// <param name="fWidth">Szerokoœæ pasa œwietlnego</param>
/// <param name="fLenght">Odleg³oœæ pomiêdzy wierzcho³kami</param>
/// <param name="nDotsAfter">0 - brak przerw, 1 - co jeden punkt interpolacji pas œwietlny ma okreœlony parametr </param>
/// <param name="rLineUV">Parametry UV sekcji linii ci¹g³ej</param>
/// <param name="rDotUV">Parametry UV sekcji linii przerywanej</param>
/// <returns>Mesh</returns>
public Mesh Generate(float fWidth, float fLenght, int nDotsAfter, Rect rLineUV, Rect rDotUV)
{
	Init();
	
	if (m_Nodes.Length < 2) 
		return null;
	int stepCount = (int)(maxDistance / fLenght);
	int vertCount = stepCount * 4;
	int indexCount = vertCount * 6;
	
	Vector3[] vertices = new Vector3[vertCount];
	Vector2[] uvs      = new Vector2[vertCount];
	int[] indicies     = new int[indexCount];
	
	Vector3[] vSnippet = new Vector3[2];
	vSnippet[0] = new Vector3(-fWidth / 2,    0, 0);
	vSnippet[1] = new Vector3( fWidth / 2,    0, 0);
	
	Vector3 prevPos, nextPos, tempPos;
	Quaternion q;
	
	float currDistance = 0;
	float next = 1.0f / stepCount;
	int vert = 0;
	int ind = 0;
	
	prevPos = GetPosition(0.0f) - transform.position;
	currDistance += next;
	
	for (int l = 0; l < stepCount; l++)
	{
		if (currDistance > 1)
			currDistance = 1;
		
		nextPos = GetPosition(currDistance) - transform.position;
		
		tempPos = nextPos;
		tempPos -= prevPos;
		
		//Macierz obrotu
		if (Vector3.Cross(tempPos, Vector3.forward).y > 0)
			q = Quaternion.AngleAxis(-Vector3.Angle(tempPos, Vector3.forward), Vector3.up);
		else
			q = Quaternion.AngleAxis(Vector3.Angle(tempPos, Vector3.forward), Vector3.up);

		if (l == 0)
		{
			vertices[0] = q * vSnippet[0] + prevPos;
			vertices[1] = q * vSnippet[1] + prevPos;
		}
		else
		{
			vertices[vert] = vertices[vert - 2];
			vertices[vert + 1] = vertices[vert - 1];
		}

		vert += 2;
		
		for (int i = 0; i < vSnippet.Length; ++i)
		{
			Vector3 pos = q * vSnippet[i] + nextPos;
			vertices[vert] = pos;
			vert++;
		}
		
		switch (_TextureMapping)
		{
		case ZALNORIA_Enums.ERNSMapping.CONTINUOUS : 
			float texPos0 = (1f / stepCount) * l;
			float texPos1 = (1f / stepCount) * (l + 1);
			uvs[vert - 4] = new Vector2(0, texPos0);
			uvs[vert - 3] = new Vector2(1, texPos0);
			uvs[vert - 2] = new Vector2(0, texPos1);
			uvs[vert - 1] = new Vector2(1, texPos1);
			break;
		
		case ZALNORIA_Enums.ERNSMapping.SECTIONS :
			
			Vector2[] h = new Vector2[4];
			h[0].x = rLineUV.xMin;
			h[0].y = rLineUV.yMin;
			h[1].x = rLineUV.xMax;
			h[1].y = rLineUV.yMin;
			h[2].x = rLineUV.xMin;
			h[2].y = rLineUV.yMax;
			h[3].x = rLineUV.xMax;
			h[3].y = rLineUV.yMax;
			
			Vector2[] p = new Vector2[4];
			p[0].x = rDotUV.xMin;
			p[0].y = rDotUV.yMin;
			p[1].x = rDotUV.xMax;
			p[1].y = rDotUV.yMin;
			p[2].x = rDotUV.xMin;
			p[2].y = rDotUV.yMax;
			p[3].x = rDotUV.xMax;
			p[3].y = rDotUV.yMax;
			
			Vector2[] uv = (nDotsAfter != 0) ? ((l % nDotsAfter == 0) ? p : h) : h;
			
			for (int i = 0; i < 4; ++i)
				uvs[(vert - 4) + i] = uv[i];
		
			break;
		}
		
		indicies[ind++] =  vert - 4;
		indicies[ind++] =  vert - 1;
		indicies[ind++] =  vert - 3;
		indicies[ind++] =  vert - 2;
		indicies[ind++] =  vert - 1;
		indicies[ind++] =  vert - 4;
		
		prevPos = nextPos;
		currDistance += next;
	}
	
	if (!m_Mesh) 
		m_Mesh = new Mesh();
		
	m_Mesh.Clear();
	
	m_Mesh.vertices = vertices;
	m_Mesh.uv = uvs;
	m_Mesh.subMeshCount = 1;
	m_Mesh.SetTriangles(indicies, 0);
	m_Mesh.Optimize();
	
	m_Mesh.name = "RNS Mesh";
	return m_Mesh;
}

//<summary>
// Inicjuje tablice wêz³ów
//</summary>
private void BuildSpline()
{
	for (int i = 1; i < nodeCount - 1; i++)
	{
		Vector3 nextDistance = m_Nodes[i + 1].position - m_Nodes[i].position;
		Vector3 prevDistance = m_Nodes[i - 1].position - m_Nodes[i].position;
		nextDistance.Normalize();
		prevDistance.Normalize();
		m_Nodes[i].velocity = nextDistance - prevDistance;
		m_Nodes[i].velocity.Normalize();
	}
	
	//Pierwszy i ostatni wektor ustawiane s¹ osobno
	m_Nodes[0           ].velocity = GetStartVelocity(0);
	m_Nodes[nodeCount - 1].velocity = GetEndVelocity(nodeCount - 1);
		
	for (int i = 0; i < _SmoothIterations; i++)
		Smooth();
}
	
//<summary>
//Wyg³adzacz toru
//</summary>
private void Smooth()
{
	Vector3 vec;
	Vector3 prevStartVelocity = GetStartVelocity(0);
		
	for (int i = 1; i < nodeCount - 1; i++)
	{
		vec = GetEndVelocity(i) * m_Nodes[i].distance;
		vec += GetStartVelocity(i) * m_Nodes[i - 1].distance;
		vec /= m_Nodes[i - 1].distance + m_Nodes[i].distance;
		m_Nodes[i - 1].velocity = prevStartVelocity;
		prevStartVelocity = vec;
	}
		
	m_Nodes[nodeCount - 1].velocity = GetEndVelocity(nodeCount - 1);
	m_Nodes[nodeCount - 2].velocity = prevStartVelocity;
}

//<summary>
// Zwraca pozycjê na krzywej w zale¿noœci od czasu
// Parametr time powinien byæ w przedziale od 0 do 1
/// <para> 0 - pocz¹tek pierwszego wierzcho³ka,</para>
/// <para> 1 - koñcówka.</para>
//</summary>
/// <param name="time">Czas</param>
/// <returns>Zwraca pozycjê na krzywej w zale¿noœci od czasu</returns>
public Vector3 GetPosition(float time)
{
	if (time >= 1)
		return m_Nodes[m_Nodes.Length - 1].position;
		
	if (time <= 0)
		return m_Nodes[0].position;

		float offset = time * maxDistance;
		float currDistance = 0;
		int index = 0;

	while (currDistance + m_Nodes[index].distance < offset && index < m_Nodes.Length)
	{
		currDistance += m_Nodes[index].distance;
		index++;
	}
		
	if (index >= m_Nodes.Length - 1)
		index = m_Nodes.Length - 2;

		float t = offset - currDistance;
		t /= m_Nodes[index].distance;

	return GetPositionOnCubic(m_Nodes[index], t);
}
	
//<summary>
// Zwraca wartoœæ po³o¿enia pocz¹tkowego wektora przy interpolacji
//</summary>
/// <param name="index">Indeks wierzcho³ka przypisanego do interpolacji</param>
/// <returns>Zwraca wartoœæ po³o¿enia pocz¹tkowego wektora przy interpolacji</returns>
private Vector3 GetStartVelocity(int index)
{
	Vector3 vec = 3 * (m_Nodes[index + 1].position - m_Nodes[index].position) / m_Nodes[index].distance;
	return (vec - m_Nodes[index + 1].velocity) * 0.5f;
}
	
//<summary>
// Zwraca wartoœæ po³o¿enia koñcowego wektora przy interpolacji
//</summary>
/// <param name="index">Indeks wierzcho³ka przypisanego do interpolacji</param>
/// <returns>Zwraca wartoœæ po³o¿enia koñcowej wektora przy interpolacji</returns>
private Vector3 GetEndVelocity(int index)
{
	Vector3 vec = 3 * (m_Nodes[index].position - m_Nodes[index-1].position) / m_Nodes[index-1].distance;
	return (vec - m_Nodes[index - 1].velocity) * 0.5f;
}

//<summary>
// Rysuje wizualizacjê toru RNS
//</summary>
private void OnDrawGizmos()
{	
	Init();
	Gizmos.color = m_drawColor;
		
	if (_DrawPath)
	{
		Vector3 pos1, pos2;
		float currDistance = 0;
		
		if (nodeCount > 1)
		{
			pos1 = GetPosition(currDistance);
				
			currDistance += 0.0001f;
			while (currDistance < 1)
			{
				pos2 = GetPosition(currDistance);
				Gizmos.DrawLine(pos1, pos2);
				currDistance += 0.01f;
				pos1 = pos2;
			}
				
			pos2 = GetPosition(1);
			Gizmos.DrawLine(pos1, pos2);
		}
	}
		
	if (_DrawNodes && nodeCount > 1)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			Gizmos.DrawSphere(child.position, 0.25f);
		}
	}
}

/// <summary>
/// Generuje bry³ê mesha w aplikacji, wo³ana w skrypcie lub przez ContextMenu
/// </summary>
[ContextMenu("Generate Mesh")]
public void GenerateMesh()
{
	MeshFilter mf = GetComponent<MeshFilter>();
	
	if (mf)
		mf.mesh = Generate(_MeshWidth, _MeshStep, _Section2Interval, _Section1UV, _Section2UV);
	else
		Debug.LogWarning("Add MeshFilter component");
}

void OnDestroy()
{
	Destroy(m_Mesh);
}

}
