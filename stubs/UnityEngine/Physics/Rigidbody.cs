// Stand-in for the Unity engine (Rigidbody, ForceMode): written for this project's build, not Unity's code.
// Forces and impulses gather until the next physics step (Physics.Step), as in Unity.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        float m_Mass = 1f, m_Drag, m_AngularDrag = 0.05f, m_MaxAngularVelocity = 7f;
        bool m_UseGravity = true, m_IsKinematic, m_ComSet;
        Vector3 m_Com;
        [NonSerialized] internal Vector3 m_Velocity, m_AngularVelocity;

        // Step-to-step state, not copied by Instantiate.
        // World-space: linear acceleration and velocity change.
        [NonSerialized] internal Vector3 m_LinAccel, m_LinDeltaV;
        [NonSerialized] internal bool m_HasMovePos;
        [NonSerialized] internal Vector3 m_MovePos;
        [NonSerialized] internal bool m_Sleeping, m_Synced;
        [NonSerialized] internal float m_QuietTime;
        [NonSerialized] internal Vector3 m_LastPos;
        [NonSerialized] internal Quaternion m_LastRot;
        [NonSerialized] internal Vector3 m_AutoCom;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; if (value != Vector3.zero) WakeUp(); } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; if (value != Vector3.zero) WakeUp(); } }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1e-7f); } }
        public float drag { get { return m_Drag; } set { m_Drag = Math.Max(value, 0f); } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Math.Max(value, 0f); } }
        public float maxAngularVelocity { get { return m_MaxAngularVelocity; } set { m_MaxAngularVelocity = Math.Max(value, 0f); } }
        public bool useGravity { get { return m_UseGravity; } set { if (m_UseGravity != value) { m_UseGravity = value; WakeUp(); } } }
        public bool isKinematic { get { return m_IsKinematic; } set { if (m_IsKinematic != value) { m_IsKinematic = value; WakeUp(); } } }
        // Local to the transform (unscaled); by default the middle of the attached colliders.
        public Vector3 centerOfMass { get { return m_ComSet ? m_Com : m_AutoCom; } set { m_Com = value; m_ComSet = true; WakeUp(); } }
        internal bool CenterOfMassSet { get { return m_ComSet; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_LinAccel += force / m_Mass; break;
                case ForceMode.Acceleration: m_LinAccel += force; break;
                case ForceMode.Impulse: m_LinDeltaV += force / m_Mass; break;
                default: m_LinDeltaV += force; break;
            }
            WakeUp();
        }
        // Unity's explosion: along the line from the explosion (lowered by upwardsModifier) to the body's centre,
        // falling off linearly with the distance from the explosion to the nearest collider surface.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 com = transform.position + transform.rotation * centerOfMass;
            float dist = Physics.DistanceToBody(this, explosionPosition, com);
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = com - from;
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }

        public void MovePosition(Vector3 position) { m_MovePos = position; m_HasMovePos = true; WakeUp(); }

        public void Sleep() { m_Sleeping = true; m_Velocity = m_AngularVelocity = Vector3.zero; }
        public void WakeUp() { m_Sleeping = false; m_QuietTime = 0f; }
    }
}
