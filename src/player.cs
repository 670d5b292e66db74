/*
 * Pins the player to x = 0 and makes it jump on touch or the space bar. Update records whether the
 * input is held, and FixedUpdate applies forces. A collision with a Plataforma-tagged object
 * restores grounded, and any other collision sets Spawn's gameOver.
 */
using UnityEngine;

public class player : MonoBehaviour {
	public bool grounded;
	private Vector3 fijacion;
	private bool jumping;
	private float time;
	private bool pulsado;
	// Use this for initialization
	void Start () {
		fijacion = new Vector3(0, 0,transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {

		// && binds tighter than ||, so either a first touch beginning or a space press counts.
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetKeyDown(KeyCode.Space))
		{
			pulsado = true;
		}
		
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetKeyUp(KeyCode.Space))
		{
			pulsado = false;
		}
	}

	void FixedUpdate()
	{
		fijacion.x = 0;
		fijacion.y = transform.position.y;
		transform.position = fijacion;

			if(pulsado && grounded && !jumping){
				rigidbody2D.AddForce(new Vector2 (0, 300));
				grounded = false;
				jumping = true;
			}
		// Holding adds 15 each physics step on top of the initial 300. With a 0.02 second step
		// that is about ten steps.
		if (jumping) {
			if(pulsado){
				rigidbody2D.AddForce(new Vector2 (0, 15));
			}
			grounded = false;
			time += Time.deltaTime;
    }
		// Clearing pulsado means the input must be pressed again for another jump.
		if (time >= 0.2f) {
						jumping = false;
						time = 0;
						pulsado = false;
		}
	
	}

    void OnCollisionEnter2D(Collision2D collision)
    {
		if (collision.gameObject.tag == "Plataforma") {
						grounded = true;
				} else {
						Camera.main.GetComponent<Spawn> ().gameOver = true;
				}
				Debug.Log ("enter con: " + collision.gameObject.tag);
		}

	void OnCollisionExit2D(Collision2D collision)
    {
	}

	void OnCollisionStay2D(Collision2D collision) {

		}
}
