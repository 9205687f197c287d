/*
 * Keeps a spawned shadow for its object on the plane z = 9.8. As the object's z drops below 6.9,
 * the shadow shifts right and grows. It drifts opposite to any movement of the main light and
 * turns with the object's up direction in the xy plane. Without a main light in GameStatus, the
 * component removes itself and spawns nothing.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {

	public GameObject shadow;

	GameObject shad;

	private Vector3 shadow_orginal;



    public GameObject LightPos;
    private Vector3 light_orginal;


	void Awake () {

        #region Light

        if (GameStatus.instance != null && GameStatus.instance.LightMain)
        {
            LightPos = GameStatus.instance.LightMain.gameObject;
        }
        else
        {
            Destroy(this);
            return;
        }
		#endregion



        shad = (GameObject) Instantiate(shadow);
        shadow_orginal = shad.transform.localScale;

        if (LightPos != null)
        {
            light_orginal = LightPos.transform.position;
        }
        

	}
	
	void Update () {

        if (shad)
        {
            const float CONST_cale_Boost = 1.3f;
            const float CONST_shadow_dis_delta = 30.0f;

            Vector3 position = transform.position;

            // t is 0 at z >= 6.9 and 1 at z <= -23.1; e.g. z = -8.1 gives 15/30 = 0.5, so the
            // shadow moves 5 right and is scaled by 1.15.
            float t = Mathf.Clamp(6.9f - position.z, 0, CONST_shadow_dis_delta) / CONST_shadow_dis_delta;

            position.x += (t * 10);
            position.z = 9.8f;

            #region Light

            if (LightPos != null)
            {
                Vector3 ligth_delta = light_orginal - LightPos.transform.position;
                ligth_delta.z = 0.0f;

                // Only the light's xy change counts; the shadow moves opposite to it by 5% of that
                // offset.
                position += (ligth_delta * 0.05f);
            }

            shad.transform.position = position;
            #endregion

            // After the shadow is destroyed, the if (shad) check stops later updates.
            if (shad.transform.position.y < -14) { Destroy(shad); }

            Vector3 v1 = transform.position;
            Vector3 v2 = transform.position + (transform.up * 1.0f);

            shad.transform.localScale = Vector3.Lerp(shadow_orginal, shadow_orginal * CONST_cale_Boost, t);

            //---- Oblicz wektory ----
            v1.z = 0;
            v2.z = 0;

            Debug.DrawLine(v1, v2);

            Vector3 direction = (v2 - v1).normalized;
            // The up vector's angle in the xy plane minus 90, so an upright object gives 0 and the
            // shadow tilts with it.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;

            shad.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

	}

}
