/*
 * Scrolls textures or mesh UVs at a constant speed, with one entry in _Shifts per channel. Start
 * resolves each entry's target once: a shared or per-object material for texture shifts, or this
 * object's mesh instance for UV shifts. Update then moves the texture offset or rewrites the
 * chosen UV set every frame. OnDestroy destroys the per-object materials and the mesh instance.
 */
using UnityEngine;

[System.Serializable]
public class ShiftData
{
	public ZALNORIA_Enums.EShiftChannels _Shift;
	public Vector2 _ShiftSpeed;
	public int _MaterialIndex;
	public ZALNORIA_Enums.EMaterialInstance _MaterialType;
	public string _TextureChannel = "_MainTex";
	public ZALNORIA_Enums.EUVChannel _UVChannel;

	[HideInInspector]
	public Material m_Material;
}

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ZALNORIA_UniversalShifter : MonoBehaviour 
{
	public ShiftData[] _Shifts;

	private Renderer m_CoRenderer;
	private MeshFilter m_CoMeshFilter;

	private Mesh m_Mesh;

	private void Start()
	{
		m_CoRenderer = GetComponent<Renderer>();
		m_CoMeshFilter = GetComponent<MeshFilter>();
		if(m_CoRenderer)
		{
			foreach(ShiftData shift in _Shifts)
			{
				if(shift._Shift == ZALNORIA_Enums.EShiftChannels.TEXTURE)
				{
					if(shift._MaterialType == ZALNORIA_Enums.EMaterialInstance.SHARED)
					{
						// A shared material changes every renderer that uses it; the other branch
						// uses Renderer.materials, which gives this renderer its own copies.
						shift.m_Material = m_CoRenderer.sharedMaterials[shift._MaterialIndex];
					}else
					{
						shift.m_Material = m_CoRenderer.materials[shift._MaterialIndex];
					}
				}
				else
				{
					if(m_CoMeshFilter)
					{
						// MeshFilter.mesh returns an instance owned by this object, so rewriting
						// its UVs leaves the mesh asset unchanged.
						m_Mesh = m_CoMeshFilter.mesh;
					}
				}
			}
		}
	}

	private void Update()
	{
		foreach(ShiftData shift in _Shifts)
		{
			if(shift._Shift == ZALNORIA_Enums.EShiftChannels.TEXTURE)
			{
				Vector2 shiftScale = shift.m_Material.GetTextureOffset(shift._TextureChannel);

				shiftScale += shift._ShiftSpeed * Time.deltaTime;
				// Wraps only once a component leaves [-1, 1]. C# % keeps the sign, so 1.2 becomes
				// 0.2 and -1.3 becomes -0.3.
				if(shiftScale.x > 1 || shiftScale.x < -1 || shiftScale.y > 1 || shiftScale.y < -1)
				{
					shiftScale.x %= 1;
					shiftScale.y %= 1;
				}

				shift.m_Material.SetTextureOffset(shift._TextureChannel, shiftScale);
			}
			else
			{
				if(shift._UVChannel == ZALNORIA_Enums.EUVChannel.UV)
				{
					// Mesh.uv returns a copy, so the shifted array has to be assigned back.
					Vector2[] uv = m_Mesh.uv;
					for(int i = 0; i < uv.Length; ++i)
					{
						uv[i] += (shift._ShiftSpeed * Time.deltaTime);
					}

					m_Mesh.uv = uv;

					m_CoMeshFilter.mesh = m_Mesh;
				}
				else
				{
					Vector2[] uv = m_Mesh.uv2;
					for(int i = 0; i < uv.Length; ++i)
					{
						uv[i] += (shift._ShiftSpeed * Time.deltaTime);
					}

					m_Mesh.uv2 = uv;

					m_CoMeshFilter.mesh = m_Mesh;
				}
			}
		}
	}

	private void OnDestroy()
	{
		if(m_CoRenderer)
		{
			foreach(ShiftData shift in _Shifts)
			{
				if(shift._Shift == ZALNORIA_Enums.EShiftChannels.TEXTURE)
				{
					if(shift._MaterialType == ZALNORIA_Enums.EMaterialInstance.INSTANCE)
					{
						// Only per-object material copies are destroyed; shared materials are left
						// alone.
						DestroyImmediate(shift.m_Material);
					}
				}
			}
		}
		if(m_Mesh)
		{
			DestroyImmediate(m_Mesh);
		}
	}
}
