/*
 * Builds a tube mesh along an RNS spline whose nodes follow the ExternalCtrls transforms. Awake
 * sizes the vertex, UV and index arrays and builds the fixed triangle list once. Start attaches
 * the mesh and sizes the spline to one node per control. Each Update copies the control positions
 * into the spline, rebuilds it, and regenerates ring vertices at evenly spaced spline parameters.
 * UVs and triangles are uploaded only on the first rebuild, because the topology never changes.
 */
using UnityEngine;

[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (MeshFilter))] 

public class Piorun2 : MonoBehaviour
{
    /// <summary>
    /// Capacity is (SectionsNumber + 1) * (Resolution + 1); with 10 sections and Resolution 4 that
    /// is 55 slots, of which GenerateSections writes 10 rings of 5.
    /// </summary>
    private int vertices_needed;
    /// <summary>
    /// Write cursor into vertices, reset to 0 at the start of every GenerateSections.
    /// </summary>
    private int vertices_no;
    /// <summary>
    /// Write cursor into triangles; buildTriangles advances it from 0 while filling the index
    /// array.
    /// </summary>
    private int triangles_no;
    private int active_sections_no;

    private Vector3[] vertices;
    private Vector3[] normals;
    private Vector2[] UVs;
    private int[] triangles;

    private Mesh mesh;
    private MeshFilter mesh_filter_component;
	
	private float spine_step; 
	
	/// <summary>
	/// Scales every ring radius on top of the Radius curve value.
	/// </summary>
	public float Grubosc = 1.0F;
	
	/// <summary>
	/// Ring radius sampled at the spline parameter, from 0 at the first ring to 1 at the last.
	/// </summary>
	public AnimationCurve Radius;   
   
	public RNS Spine;
	public int SectionsNumber = 10;
	
	public Transform[] ExternalCtrls;
	private Vector3[] Ctrls;
	
	/// <summary>
	/// Segments per ring; each ring gets Resolution + 1 vertices so the last one repeats the first
	/// position with UV.x 1 instead of 0.
	/// </summary>
	private int Resolution = 4;
	private int IloscZgiec;
	
	private Vector3[] random_axis;
	private float[] random_angle;
	
	private bool updateUV = true;
	private bool updateTriangles = true;
	
    void Awake()
    {
		// One spline node per external control, so the spline needs at least two controls to form
		// a segment.
		IloscZgiec = ExternalCtrls.Length;
	   
		Ctrls = new Vector3[IloscZgiec];
		
        vertices_needed = (SectionsNumber + 1) * (Resolution + 1);
		
        vertices = new Vector3[vertices_needed];
        UVs = new Vector2[vertices_needed];
		
        // Two triangles of 3 indices per ring segment between each pair of adjacent rings; 10
        // sections and Resolution 4 give 9 * 4 * 6 = 216 indices.
        triangles = new int[(SectionsNumber - 1) * Resolution * 2 * 3];
        mesh = new Mesh();


		// Indices depend only on SectionsNumber and Resolution, so they are built once here and
		// uploaded on the first BuildBranch.
		buildTriangles();
    }

    void Start()
    {
        mesh_filter_component = (MeshFilter)GetComponent(typeof(MeshFilter));
        mesh_filter_component.mesh = mesh;
		// Runs after every Awake in the scene, so the spline's Hermite basis from RNS.Awake is
		// already set up.
		Spine.Init(IloscZgiec);
	}
    
	void Update()
	{		
		for(int i=0; i!= ExternalCtrls.Length; ++i)
		{
			// Positions are sampled here each frame and fed to the spline in AnimateAndDraw.
			Ctrls[i] = ExternalCtrls[i].position;
		}
		
		AnimateAndDraw();
	}
	
	void AnimateAndDraw()
	{
		for(int i=0; i!= IloscZgiec; ++i)
			Spine.moveNode(i, Ctrls[i]);
		
		// Must follow moveNode so segment lengths, tangents and coefficient matrices match the new
		// node positions.
		Spine.BuildSpline();	        
		BuildBranch(new Vector3(0, 1, 0));
	}

    public void BuildBranch(Vector3 dir)
    {
        GenerateSections();
		
		// Vertices are assigned before UVs and triangles so those arrays and indices match an
		// existing vertex buffer.
		mesh.vertices = vertices;
		// Normals are recomputed from the new vertices every frame because the tube bends as the
		// controls move.
		mesh.RecalculateNormals();
		
		if(updateUV)
		{
			updateUV = false;
	        mesh.uv = UVs;
		}

		if(updateTriangles)
		{
			updateTriangles = false;
			mesh.SetTriangles(triangles, 0);
		}
    }
	
	public float GetRadiusAtPoint(float unit_pos)
	{
		return Radius.Evaluate(unit_pos);
	}
	
	/// <summary>
	/// Returns the spline tangent (sampled 0.05 ahead) tilted about Z by a random 30 to 60 degrees,
	/// then spun about the tangent by (unit_pos * 5 ± 0.4) * 450 degrees.
	/// </summary>
	public Vector3 GetDirAtPoint(float unit_pos)
	{       
		Vector3 p1 = Spine.GetPosition(unit_pos);
		Vector3 p0 = Spine.GetPosition(unit_pos + 0.05f);
		
		Vector3 dir = (p0 - p1).normalized;
		Vector3 a = dir;
		
		a = Quaternion.AngleAxis(50 + Random.Range(-20f, 10f), Vector3.forward) * a;
		a = Quaternion.AngleAxis((unit_pos * 5.0f + Random.Range(-0.4f, 0.4f)) * 450, dir) * a;
		
		return a;
	}
	
    private void GenerateSections()
    {
		float unit_pos = 0.0f;
		
		vertices_no = 0;
		triangles_no = 0;
		
        Vector3 spine_slope;		//vector between last and current position
        Vector3 p0;					//previous base section center position
        Vector3 p1;					//next (current) base section center position
		
		// Spacing puts the first ring at parameter 0 and the last at 1; 10 sections give a step of
		// 1/9.
		spine_step = 1.0f / (SectionsNumber - 1);
		
		p0 = Spine.GetPosition(unit_pos);
		p1 = Spine.GetPosition(unit_pos + spine_step);
		float base_radius = Radius.Evaluate(unit_pos);

		// The first ring's slope uses the next sample ahead with Z flattened, since there is no
		// previous point yet.
		spine_slope = p1 - p0;
		spine_slope.z = 0.0F;
		spine_slope.Normalize();
		
		addSection(p0, spine_slope, base_radius, unit_pos);
		
		// Emits the remaining SectionsNumber - 1 rings; each slope is the direction from the
		// previous ring centre.
		for(int j=0; j!= SectionsNumber-1; ++j)
		{
			unit_pos += spine_step;
			
			p1 = Spine.GetPosition(unit_pos);
			base_radius = Radius.Evaluate(unit_pos);
			spine_slope = p1 - p0;
			spine_slope.Normalize();
			addSection(p1, spine_slope, base_radius, unit_pos);
			
			p0 = p1;
		}
    }

    /// <summary>
    /// Appends Resolution + 1 vertices on a circle in the XZ plane around position, at angles i /
    /// Resolution * 2π, with radius scaled by Grubosc.
    /// </summary>
    private void addSection(Vector3 position, Vector3 slope, float radius, float unit_pos)
    {
        Vector3 dir;
		Vector2 UV;

		UV = new Vector2();
        dir = new Vector3(0, 0, 0);
        
		Quaternion q;
		q = new Quaternion();
		
		q.SetFromToRotation(Vector3.up, slope);
        
        for (int i = 0; i != Resolution + 1; ++i)
        {
			float step = (float)i; step /= Resolution;
            dir.x = Mathf.Cos(step * Mathf.PI * 2) * radius * Grubosc; 
			dir.y = 0;
			dir.z = Mathf.Sin(step * Mathf.PI * 2) * radius * Grubosc;

            dir += position;
			
			vertices[vertices_no] = dir;

			// UVs are written only while updateUV is still true, so only the first generation
			// fills them; UV.x runs 0 to 1 around the ring and UV.y is the spline parameter.
			if(updateUV)
			{
				UV.x = step * 1;
				UV.y = unit_pos;
				UVs[vertices_no] = UV;
			}
										
			vertices_no ++;
			
		}
		
    }

    /// <summary>
    /// Connects each ring to the next with quads split into two triangles, using ring offsets of
    /// Resolution + 1.
    /// </summary>
    private void buildTriangles()
    {
        int triangle_section_no = 0;
        {
			int t1, t2, t3;

			for (int ile = 0; ile != SectionsNumber - 1; ile++)
			{
				for (int j = 0; j != Resolution; ++j)
				{
					t1 = j;
					// j never exceeds Resolution - 1, so the modulo never wraps and t2 is j + 1;
					// t3 is then vertex j of the next ring.
					t2 = (j + 1) % (Resolution + 1);
					t3 = t2 + Resolution;

					// With Resolution 4 and j 0 on the first pair of rings this emits (0, 1, 5).
					triangles[triangles_no++] = triangle_section_no + t1;
					triangles[triangles_no++] = triangle_section_no + t2;
					triangles[triangles_no++] = triangle_section_no + t3;

					t1 = (j + 1) % (Resolution + 1);
					t2 = t1 + Resolution;
					t3 = t2 + 1;

					// The same quad's second triangle, in reverse order for consistent winding;
					// for j 0 it emits (6, 5, 1).
					triangles[triangles_no++] = triangle_section_no + t3;
					triangles[triangles_no++] = triangle_section_no + t2;
					triangles[triangles_no++] = triangle_section_no + t1;
				}

				triangle_section_no = triangle_section_no + Resolution + 1;
			}		
		}
		
		  
    }
}
