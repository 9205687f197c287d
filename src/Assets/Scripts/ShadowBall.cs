/*
 * Spawns a shadow for a ball and turns its renderer off, and Update then shows it. Each frame it
 * sits at the ball's x and y on the plane z = 9.9, shifting right by up to 3 and growing by up to
 * 1.3 as the ball's z drops from 6.9 to -23.1. It is destroyed once the ball falls below y = -9.
 */
using UnityEngine;

public class ShadowBall : MonoBehaviour {

    public GameObject shadow;

    GameObject shad;

    private Vector3 shadow_orginal;

    private Renderer m_coRenderer;

    /// <summary>
    /// Fetches the shadow's Renderer on first use and caches it; shad must already be spawned.
    /// </summary>
    private Renderer CoRenderer
    {
        get {
			if (m_coRenderer == null)
			{
				m_coRenderer = shad.GetComponent<Renderer>();
			}
			return m_coRenderer;
		}
    }

    const float CONST_cale_Boost = 1.3f;
	const float CONST_shadow_dis_delta = 30.0f;



    void Awake () {

        shad = (GameObject)Instantiate(shadow);
        shadow_orginal = shad.transform.localScale;
        CoRenderer.enabled = false;
    }

    void Update () {

        if (shad)
        {
            Vector3 position = transform.position;

            // e.g. at z = -8.1, t = 0.5, so the shadow moves 1.5 right and is scaled by 1.15.
            float t = Mathf.Clamp(6.9f - position.z, 0, CONST_shadow_dis_delta) / CONST_shadow_dis_delta;

            if(position.y < -9) { Destroy(shad); }


            #region new

            if (t > 40.0f)
            {
                CoRenderer.enabled = false;
            }
            else
            {
                CoRenderer.enabled = true;
            }

			position.x += (t * 3);
			position.z = 9.9f;

            shad.transform.position = position;

            #endregion

            shad.transform.localScale = Vector3.Lerp(shadow_orginal, shadow_orginal * CONST_cale_Boost, t);

        }

            
       

	}


}
