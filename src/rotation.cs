using UnityEngine;

public class rotation : MonoBehaviour {
	bool triggered = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		  
		// Spin rises 0.5 per second of play from 70, capped at 120, e.g. 100 after 60 seconds.
		rigidbody2D.angularVelocity = 70 + Camera.main.GetComponent<Spawn> ().timeSince * 0.5f;
		if (rigidbody2D.angularVelocity >= 120f) {
			rigidbody2D.angularVelocity = 120f;
				}
				// triggered makes the kill animation and the one-second destroy happen once per
				// segment.
				if (transform.rotation.eulerAngles.z >= 355f && !triggered) {
			triggered = true;
						transform.Find("Animacion").GetComponent<Animator>().SetBool("Kill",true);
						Destroy (gameObject,1);
				}
	}
}
