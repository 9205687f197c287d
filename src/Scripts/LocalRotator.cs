/*
 * Spins the object continuously by _RotationSpeed degrees per second per axis, applied in its own
 * local space.
 */
using UnityEngine;

public class LocalRotator : MonoBehaviour
{
	public Vector3 _RotationSpeed;

	private Transform m_CoTransform;

	private void Start()
	{
		m_CoTransform = transform;
	}

	private void Update()
	{
		m_CoTransform.localRotation = m_CoTransform.localRotation * Quaternion.Euler( _RotationSpeed * Time.deltaTime );
	}
}
