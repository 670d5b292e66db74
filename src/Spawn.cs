/*
 * Spawns the rotating track segments, fades the background colors and runs the game-over sequence.
 * When the latest segment turns past 90 degrees, SpawnUnit creates its successor and sets nuevo,
 * and the next Update aligns the new segment and hands it the role of latest. timeSince is read by
 * the rotation script to speed segments up. gameOver is set by player on a fatal collision, and it
 * starts a two-second fade before the GameOver scene loads.
 */
using UnityEngine;

public class Spawn : MonoBehaviour {
	/// <summary>
	/// Latest segment. Its z angle triggers spawning, and its name must be cuarto250, cuarto300 or
	/// cuarto350 for SpawnUnit to choose a prefab.
	/// </summary>
	public Transform ultimo;
	public Transform unit250;
	public Transform unit300;
	public Transform unit350;
	public Transform medio300;
	public Transform medio250;
	public Transform medio350;
	public Transform centro;
	public Transform player;
	public Transform playerRoto;
	public float timeSince;
	/// <summary>
	/// Seconds into the current color fade. It is reset once it reaches 2.
	/// </summary>
	private float colorChange;
	public bool gameOver;
	Color antiguoColor;
	Color nuevoColor;
	private float gameovertime;
	/// <summary>
	/// Set by SpawnUnit so the next Update finishes the handoff to unit.
	/// </summary>
	private bool nuevo;
	private Transform unit;

	// Use this for initialization
	void Start () {
		antiguoColor = new Color (0.5f,0f,0f);
		nuevoColor = new Color (Random.value,Random.value,Random.value);
	}
	
	// Update is called once per frame
	void Update () {
		timeSince += Time.deltaTime;


		// The new segment is set 90 degrees behind the old one, which overrides the 3 degrees used
		// at Instantiate. For example, if the old segment is at 92 degrees, the new one goes to 2.
		// The old segment's collider is enabled only now that it has a successor.
		if (nuevo)
		{
			nuevo = false;
			unit.rotation = Quaternion.Euler(0,0,ultimo.rotation.eulerAngles.z-90);
			ultimo.GetComponent<PolygonCollider2D> ().enabled = true;
			ultimo = unit;
		}
	
		// After a handoff the new latest segment sits near 0 to 10 degrees, so no second spawn
		// happens until it turns past 90. The handoff above runs first each frame, which keeps a
		// still-past-90 old segment from spawning twice.
		if (ultimo.rotation.eulerAngles.z >= 90) {
			SpawnUnit ();
		}
		
		if (colorChange >= 2) {
			antiguoColor = nuevoColor;
			nuevoColor = new Color(Random.value, Random.value, Random.value);
			colorChange = 0;
		}
		// Color.Lerp clamps t, so the background takes the full 2 seconds while centro reaches the
		// new color after 1 second. At 1.5 seconds the background is 75 percent through the fade
		// and centro is fully changed.
		Camera.main.backgroundColor = Color.Lerp(antiguoColor,nuevoColor,colorChange/2);
		centro.GetComponent<SpriteRenderer>().color = Color.Lerp(antiguoColor,nuevoColor,colorChange/1);


		colorChange+= Time.deltaTime;

		if (gameOver) {
						// Only the first game-over frame, while gameovertime is still 0, spawns
						// the broken player, flings its pieces mostly upward and destroys the
						// original.
						if (gameovertime == 0) {
								Transform dead = Instantiate (playerRoto, this.player.position, Quaternion.identity) as Transform;
								dead.FindChild ("p1").rigidbody2D.AddForce (new Vector2 (Random.value * 100, Random.value * 1000));
								dead.FindChild ("p2").rigidbody2D.AddForce (new Vector2 (Random.value * 100, Random.value * 1000));
								dead.FindChild ("p3").rigidbody2D.AddForce (new Vector2 (Random.value * 100, Random.value * 1000));
								dead.FindChild ("p4").rigidbody2D.AddForce (new Vector2 (Random.value * 100, Random.value * 1000));
								dead.FindChild ("p6").rigidbody2D.AddForce (new Vector2 (Random.value * 100, Random.value * 1000));
								dead.FindChild ("p7").rigidbody2D.AddForce (new Vector2 (Random.value * 100, Random.value * 1000));
								Destroy (this.player.gameObject);
						}
				gameovertime += Time.deltaTime;
				// Music fades linearly, reaching 0.5 after one second and 0 at two, when the scene
				// switches.
				Camera.main.GetComponent<AudioSource> ().volume = 1 - gameovertime / 2;
				if (gameovertime >= 2) {
						Application.LoadLevel ("GameOver");
				}
		}
	}
	
	/// <summary>
	/// After cuarto350 or cuarto300, the next size is 250, 300 or 350 with a one-in-three chance
	/// each. After cuarto250 it is 250 or 300 at even odds, so 350 never follows 250. Each size
	/// picks its unit or medio prefab 50/50, and both get the same name.
	/// </summary>
	void SpawnUnit()
	{
		if (ultimo.name == "cuarto350") {
			float n = Random.value;
			if (n <= 1f / 3) {
				float a = Random.value;
				if (a <= 0.5f) {
					unit = Instantiate (unit250, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				} else {
					unit = Instantiate (medio250, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				}
				unit.name = "cuarto250";
			} else if (n > 1f / 3 && n <= 2f / 3) {
				float a = Random.value;
				if (a <= 0.5f) {
					unit = Instantiate (unit300, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				} else {
					unit = Instantiate (medio300, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				}

				unit.name = "cuarto300";
			} else {
				float a = Random.value;
				if (a <= 0.5f) {
					unit = Instantiate (unit350, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				} else {
					unit = Instantiate (medio350, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				}
				unit.name = "cuarto350";
			}
		}
		if (ultimo.name == "cuarto250") {
			float n = Random.value;
			if (n >= 0.5f) {
				float a = Random.value;
				if (a <= 0.5f) {
					unit = Instantiate (unit250, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				} else {
					unit = Instantiate (medio250, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				}
				unit.name = "cuarto250";
			} else {
				float a = Random.value;
				if (a <= 0.5f) {
					unit = Instantiate (unit300, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				} else {
					unit = Instantiate (medio300, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				}
				unit.name = "cuarto300";
			}
		}
		
		if (ultimo.name == "cuarto300") {
			float n = Random.value;
			if (n <= 1f / 3) {
				float a = Random.value;
				if (a <= 0.5f) {
					unit = Instantiate (unit250, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				} else {
					unit = Instantiate (medio250, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				}
				unit.name = "cuarto250";
			} else if (n > 1f / 3 && n <= 2f / 3) {
				float a = Random.value;
				if (a <= 0.5f) {
					unit = Instantiate (unit300, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				} else {
					unit = Instantiate (medio300, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				}
				unit.name = "cuarto300";
			} else {
				float a = Random.value;
				if (a <= 0.5f) {
					unit = Instantiate (unit350, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				} else {
					unit = Instantiate (medio350, Vector3.zero, Quaternion.Euler (0, 0, 3)) as Transform;
				}
				unit.name = "cuarto350";
			}
		}
		nuevo = true;
	}

}
