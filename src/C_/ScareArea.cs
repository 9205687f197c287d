/*
 * Raises EventScared when a collider tagged "ball" enters this trigger fast enough.
 */
using UnityEngine;
using System;

public class ScareArea : MonoBehaviour
{
    public event Action EventScared;

    public float _MinVelocityToScare = 2500f;

    private void OnTriggerEnter(Collider coCollider)
    {
        if (coCollider.tag == "ball")
        {
            // Squared speed is compared, so the default 2500 means a speed of 50. The ball needs a
            // Rigidbody.
            if(coCollider.GetComponent<Rigidbody>().velocity.sqrMagnitude >= _MinVelocityToScare)
            {
                if (EventScared != null)
                {
                    EventScared();
                }
            }
        }
    }
}
