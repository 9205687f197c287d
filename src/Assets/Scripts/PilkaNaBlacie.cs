/*
 * Keeps the ball on its start spot. Every frame Cien follows the ball's x and z at its own
 * original height. RespawnBall puts the ball back at its start position and pushes it right, or
 * hides both when GameStatus has no balls left. Move sets the ball's x while holding y at the
 * start height.
 */
using UnityEngine;

public class PilkaNaBlacie : MonoBehaviour {

    public GameObject Cien;
    public GameObject _Mesh;

    private float org_y;
    private Vector3 orginal_ball_position;

    void Start () {
        // These are stored before RespawnBall runs because it moves the ball to
        // orginal_ball_position.
        org_y = Cien.transform.position.y;
        orginal_ball_position = transform.position;
        RespawnBall();
    }

    void Update () {

        Vector3 c = transform.position;
        
        c.y = org_y;

        Cien.transform.position = c;

    }

    public void RespawnBall () {

        if(GameStatus.instance){

            // With exactly one ball left, the ball shows GameStatus.LastBallTexture.
            if (GameStatus.instance.BallsNo_Local == 1){
                GetComponent<Renderer>().material.SetTexture("_MainTex", GameStatus.instance.LastBallTexture);
            }
            
            if (GameStatus.instance.BallsNo_Local > 0) {
				gameObject.SetActiveRecursively(true);
	            Cien.SetActiveRecursively(true);
	            
	            transform.position = orginal_ball_position;
				GetComponent<Rigidbody>().AddForce(Vector3.right * 230);
				
			}else{
				gameObject.SetActiveRecursively(false);
	            Cien.SetActiveRecursively(false);
			}
		}else{ //testy

            // Without a GameStatus instance, the ball is shown and launched whatever the ball
            // count.
            gameObject.SetActiveRecursively(true);
            Cien.SetActiveRecursively(true);

            transform.position = orginal_ball_position;
            GetComponent<Rigidbody>().AddForce(Vector3.right * 230);

		}

    }


	public void Move(Vector2 p){
	
		Vector3 pos = transform.position;
		pos.x = p.x;
		pos.y = orginal_ball_position.y;
		
		transform.position = pos;
		
	}

}
