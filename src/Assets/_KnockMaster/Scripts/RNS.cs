/*
 * Piecewise cubic Hermite spline through a list of nodes. Init allocates the nodes, moveNode sets
 * their positions, and BuildSpline must run after moves. It computes each segment's length, a unit
 * tangent per node and a coefficient matrix per segment. GetPosition maps a parameter from 0 to 1
 * onto the summed segment lengths and evaluates the matching segment's cubic.
 */
using UnityEngine;


public class RNSData
{
	/// <summary>
	/// distance is the length of the segment from this node to the next; the last node's stays 0.
	/// </summary>
	public Vector3 position;
	public Vector3 velocity;
	public float distance;
	/// <summary>
	/// Coefficient matrix of the segment starting at this node, laid out so m * (u³, u², u, 1)
	/// gives the point.
	/// </summary>
	public Matrix4x4 m;
}


public class RNS : MonoBehaviour
{
	float m_fTestPosition;
	
	private int nodeCount;
	private float maxDistance;
	
	private RNSData[] m_Nodes;
	
	private Matrix4x4 hermite;
	
	public float MaxDistance
	{
		get
		{
			return maxDistance;
		}
	}

	void Awake()
	{
		// Hermite basis: multiplied by the rows (P0, P1, T0, T1) it yields the cubic coefficients
		// for u³, u², u and 1.
		hermite.SetRow(0, new Vector4( 2, -2, 1, 1));
		hermite.SetRow(1, new Vector4(-3, 3, -2, -1));
		hermite.SetRow(2, new Vector4(0, 0, 1, 0));
		hermite.SetRow(3, new Vector4(1, 0, 0, 0));

	}
	
	public void Init(int nodes_no)
	{
		nodeCount = 0;
		// Nodes start at the origin; positions must be set with moveNode before the spline is
		// meaningful.
		m_Nodes = new RNSData[nodes_no];
		
		for(int i=0; i!= nodes_no; ++i)
		{
			RNSData data = new RNSData();
			m_Nodes[nodeCount] = data;
			nodeCount++;
		}
		
		BuildSpline();
	}

	void OnDrawGizmos()
	{
		if (nodeCount >0)
		{
			for (int i = 0;i != nodeCount;++i)
			{		
				
			}
		}
	}
	
	public void moveNode(int node_id, Vector3 new_pos)
	{
		m_Nodes[node_id].position = new_pos;
	}
	
	public void BuildSpline()
	{
		//Calculate initial velocity of each node and max distance covered
		//by the spline
		maxDistance = 0;
		
		//Calculate the distance at each node
		for (int n = 1; n < m_Nodes.Length; n++)
		{	
			// Straight-line chord length between consecutive nodes; their sum is maxDistance,
			// which GetPosition uses as the total length.
			float magnitude = (m_Nodes[n-1].position - m_Nodes[n].position).magnitude;
			maxDistance += magnitude;
			m_Nodes[n-1].distance = magnitude;
		}
		
		Vector3 velocity = new Vector3();
	
		//Calculate the default velocity of each node
		for (int n = 1; n < m_Nodes.Length-1; n++){
			 velocity = m_Nodes[n+1].position - m_Nodes[n].position;
			Vector3 oldVelocity = m_Nodes[n-1].position - m_Nodes[n].position;
			velocity.Normalize(); oldVelocity.Normalize();
			// Interior tangent is unit(next - n) minus unit(prev - n); for nodes at x = 0, 1, 2
			// node 1 gets (1,0,0) - (-1,0,0) = (2,0,0), normalized to (1,0,0).
			m_Nodes[n].velocity = velocity - oldVelocity;
			m_Nodes[n].velocity.Normalize();
			
		}
		
		// End tangents are computed after the interior ones because they read the neighbouring
		// node's tangent.
		m_Nodes[0].velocity = GetStartVelocity(0);
		m_Nodes[nodeCount-1].velocity = GetEndVelocity(nodeCount-1);
		
		for (int n = 0; n != m_Nodes.Length-1; n++)
		{
			// Both tangents are scaled by this segment's length so that u from 0 to 1 spans the
			// whole segment.
			Vector3 Q1 = m_Nodes[n].velocity * m_Nodes[n].distance;
			Vector3 Q2 = m_Nodes[n+1].velocity * m_Nodes[n].distance;
			
			Matrix4x4 tempMatrix = new Matrix4x4();

			tempMatrix.SetRow(0, new Vector4(m_Nodes[n].position.x, m_Nodes[n].position.y, m_Nodes[n].position.z, 0));
			tempMatrix.SetRow(1, new Vector4(m_Nodes[n+1].position.x, m_Nodes[n+1].position.y, m_Nodes[n+1].position.z, 0));
			tempMatrix.SetRow(2, new Vector4(Q1.x, Q1.y, Q1.z, 0));
			tempMatrix.SetRow(3, new Vector4(Q2.x, Q2.y, Q2.z, 0));

			// The product holds one row of xyz coefficients each for u³, u², u and 1; transposing
			// turns them into columns for the multiply in GetPosition.
			tempMatrix = this.hermite * tempMatrix;
	
			m_Nodes[n].m = tempMatrix.transpose;
		}
	}

	public Vector3 GetPosition(float time)
	{
		// Parameters outside 0..1 are clamped to the end nodes.
		if (time >= 1f) return m_Nodes[m_Nodes.Length -1].position;
		if (time <= 0f) return m_Nodes[0].position;
					   
		float distance = time * maxDistance;
		float total = 0;
		int index = 0;
		
		// Finds the segment containing the target length; with lengths 2 and 3 and time 0.6,
		// distance is 3, so index 1 and total 2.
		for (; (total + m_Nodes[index].distance) < distance && index < m_Nodes.Length; total += m_Nodes[index].distance, index++){}
		
		// Keeps index on the last real segment, because the last node has no segment of its own.
		if (index >= m_Nodes.Length - 1){index = m_Nodes.Length-2;}
		
		float u = distance - total;
		
		// Fraction within the segment; in the example above u = (3 - 2) / 3 = 1/3.
		u /= m_Nodes[index].distance;
		
		Vector4 A = new Vector4(u*u*u, u*u, u, 1);
		
		return m_Nodes[index].m * A;	
	}
	
	private Vector3 GetStartVelocity(int index)
	{
		// Three times the unit chord direction minus node 1's tangent, halved; on straight nodes
		// one unit apart this gives (3 - 1) / 2 = (1,0,0).
		Vector3 vel = 3*(m_Nodes[index+1].position - m_Nodes[index].position) / m_Nodes[index].distance;
		return ((vel - m_Nodes[index+1].velocity) * .5f);
	}
	
	private Vector3 GetEndVelocity(int index)
	{
		// Mirror of GetStartVelocity, using the last segment and the previous node's tangent.
		Vector3 vel = 3*(m_Nodes[index].position - m_Nodes[index-1].position) / m_Nodes[index-1].distance;
		return ((vel - m_Nodes[index-1].velocity) * .5f);
	}
}
