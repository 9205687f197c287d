/*
 * Plays the attached AudioSource whenever an object tagged "ball" collides with this one.
 * RequireComponent guarantees that the source exists.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class SfxAfterHit : MonoBehaviour
{
    private AudioSource m_COAudio;

    private void Awake()
    {
        m_COAudio = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter(Collision coCollision)
    {
        if (coCollision.gameObject.tag == "ball")
        {
            m_COAudio.Play();
        }
    }
}
