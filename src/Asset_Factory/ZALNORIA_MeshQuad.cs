using UnityEngine;

/// <summary>
/// Ten komponent przekszta³ca obiekt GameObject we mesha typu quad o zadanych parametrach.<para>
/// JeŸeli komponent MeshFilter nie zawiera referencji do meshu, zostanie on utworzony natychmiast.</para>
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ZALNORIA_MeshQuad : MonoBehaviour
{
/// <summary>
/// Wielkoœæ Quada w (_QuadSize.x, _QuadSize.y)
/// </summary>	
public Vector2 _QuadSize = new Vector2(1, 1);

/// <summary>
/// Parametry mapowania UV: _UVs.x i _UVs.y to po³o¿enie lewego-doln¹ rogu mapy, _UVs.width i _UVs.height - szerokoœæ obszaru mapy UV.
/// </summary>
public Rect _UVs = new Rect(0, 0, 1, 1);

/// <summary>
/// Kolor przypisywany wierzcho³kom, gdy w³¹czone jest _AssignVertexColors.
/// </summary>
public Color _VertexColor = Color.white;

/// <summary>
/// Enumerator okreœlaj¹cy orientacjê Quada w przestrzeni œwiata.
/// </summary>
public ZALNORIA_Enums.EWorldAxes _Axis;

/// <summary>
/// Enumerator okreœlaj¹cy ró¿ne punkty kotwicy.
/// </summary>
public ZALNORIA_Enums.EMeshAnchor _Anchor;

/// <summary>
/// Czy inicjalizowaæ kolory wierzcho³ków
/// </summary>	
public bool _AssignVertexColors;

/// <summary>
/// Kierunek poziomy Quada
/// </summary>
private Vector3 m_vHorizontal;

/// <summary>
/// Kierunek pionowy Quada
/// </summary>
private Vector3 m_vVertical;

/// <summary>
/// Offset wywo³any przez ustawienia Anchor'a
/// </summary>
private Vector2 m_vAnchorOffset;

/// <summary>
/// Wewnêtrzna referencja do mesha
/// </summary>
private Mesh m_Mesh;

void Start ()
{
	GenerateQuad();
}

[ContextMenu("Generate Quad")]
public void GenerateQuad()
{
	switch (_Axis)
	{
	case ZALNORIA_Enums.EWorldAxes.X_PLUS  : m_vHorizontal = Vector3.forward; m_vVertical = Vector3.up;	   break;
	case ZALNORIA_Enums.EWorldAxes.X_MINUS : m_vHorizontal = Vector3.back;    m_vVertical = Vector3.up;    break;
	case ZALNORIA_Enums.EWorldAxes.Y_PLUS  : m_vHorizontal = Vector3.right;   m_vVertical = Vector3.forward; break;
	case ZALNORIA_Enums.EWorldAxes.Y_MINUS : m_vHorizontal = Vector3.right;   m_vVertical = Vector3.back;    break;
	case ZALNORIA_Enums.EWorldAxes.Z_PLUS  : m_vHorizontal = Vector3.left;    m_vVertical = Vector3.up;	   break;
	case ZALNORIA_Enums.EWorldAxes.Z_MINUS : m_vHorizontal = Vector3.right;   m_vVertical = Vector3.up;    break;
	
	default : return;
	}

	m_vAnchorOffset = Vector2.zero;

	if (_Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_LEFT || _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_MIDDLE || _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_RIGHT)
		m_vAnchorOffset.y =  _QuadSize.y/2;
		
	if (_Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_LEFT || _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_MIDDLE || _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_RIGHT)
		m_vAnchorOffset.y = -_QuadSize.y/2;
		
	if (_Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_LEFT || _Anchor == ZALNORIA_Enums.EMeshAnchor.MIDDLE_LEFT || _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_LEFT)
		m_vAnchorOffset.x =  _QuadSize.x/2;
		
	if (_Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_RIGHT || _Anchor == ZALNORIA_Enums.EMeshAnchor.MIDDLE_RIGHT || _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_RIGHT)
		m_vAnchorOffset.x = -_QuadSize.x/2;
	
	//Vertory i UV
	Vector3[] vertices = new Vector3[4];
	Vector2[] uv       = new Vector2[4];

	vertices[0] = m_vHorizontal * (-_QuadSize.x / 2 + m_vAnchorOffset.x) + m_vVertical * (_QuadSize.y / 2 + m_vAnchorOffset.y);
	vertices[1] = m_vHorizontal * ( _QuadSize.x / 2 + m_vAnchorOffset.x) + m_vVertical * (_QuadSize.y / 2 + m_vAnchorOffset.y);
	vertices[2] = m_vHorizontal * (-_QuadSize.x / 2 + m_vAnchorOffset.x) + m_vVertical * (-_QuadSize.y / 2 + m_vAnchorOffset.y);
	vertices[3] = m_vHorizontal * ( _QuadSize.x / 2 + m_vAnchorOffset.x) + m_vVertical * (-_QuadSize.y / 2 + m_vAnchorOffset.y);

	uv[0] = new Vector2(_UVs.x,               _UVs.y + _UVs.height);
	uv[1] = new Vector2(_UVs.x + _UVs.width,  _UVs.y + _UVs.height);
	uv[2] = new Vector2(_UVs.x,               _UVs.y);
	uv[3] = new Vector2(_UVs.x + _UVs.width,  _UVs.y);
	
	//Triangles / Normals
	int[] triangles = new int[6]{0, 1, 2, 1, 3, 2};
	
	//Utwórz obiekt typu mesh jeœli zajdzie taka potrzeba
	if (!m_Mesh)
		m_Mesh = new Mesh();
		
	m_Mesh.vertices = vertices;
	
	if (_AssignVertexColors)
	{
		Color[] colors = new Color[vertices.Length];
		
		for (int i = 0; i < colors.Length; i++)
			colors[i] = _VertexColor;
			
		m_Mesh.colors = colors;
	}
	
	m_Mesh.uv = uv;
	
	m_Mesh.triangles = triangles;
	m_Mesh.RecalculateNormals();
	m_Mesh.RecalculateBounds();
	
	m_Mesh.name = "ZALNORIA_QuadMesh";
	
	//Przypisz mesh do MeshFiltera
	GetComponent<MeshFilter>().mesh = m_Mesh;
}

void OnDestroy()
{
	Destroy(m_Mesh);
}
}
