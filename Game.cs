/*
 * Build has to run before Command, which then calls Engine.Frame and Contacts in turn for each
 * frame. The static fields under, resting and lastY keep what Contacts saw on the previous frame,
 * so it can tell a new quarter, or a crossing of its top, from a steady state. The quarter
 * templates and playerRoto are never added to the scene here, so Frame moves none of them and runs
 * none of their scripts until something adds a copy.
 */
using UnityEngine;

// Does the engine's part: builds the scene that the scripts' fields expect, reports the player's
// contacts with the quarter under him and plays frames from commands on standard input.
public static class Game {
	public static Spawn spawn;
	public static player hero;
	static Transform under;
	static bool resting;
	static float lastY;

	public static void Build () {
		Engine.scene.Clear ();
		Engine.time = 0;
		Engine.level = null;
		GameObject cam = new GameObject ("Main Camera");
		Camera.main = cam.AddComponent<Camera> ();
		cam.AddComponent<AudioSource> ();
		spawn = cam.AddComponent<Spawn> ();
		GameObject centro = new GameObject ("centro");
		spawn.centro = centro.AddComponent<SpriteRenderer> ().transform;
		GameObject p = new GameObject ("player");
		p.transform.position = new Vector3 (0, 3.5f, 0);
		p.AddComponent<Rigidbody2D> ();
		hero = p.AddComponent<player> ();
		spawn.player = p.transform;
		GameObject roto = new GameObject ("playerRoto");
		for (int i = 1; i <= 7; i++) {
			Child (roto, "p" + i).AddComponent<Rigidbody2D> ();
		}
		spawn.playerRoto = roto.transform;
		spawn.unit250 = Quarter ("unit250");
		spawn.unit300 = Quarter ("unit300");
		spawn.unit350 = Quarter ("unit350");
		spawn.medio250 = Quarter ("medio250");
		spawn.medio300 = Quarter ("medio300");
		spawn.medio350 = Quarter ("medio350");
		Engine.Add (cam);
		Engine.Add (centro);
		Engine.Add (p);
		// The copy is named cuarto300 so that Contacts reads a top of 3 from it.
		spawn.ultimo = Object.Instantiate (spawn.unit300, Vector3.zero, Quaternion.identity) as Transform;
		spawn.ultimo.name = "cuarto300";
		// Starting with under on this quarter stops Contacts from treating it as new and reporting
		// a side hit on the first frame.
		under = spawn.ultimo;
		resting = false;
		// lastY starts at 3.5, above the top of 3, so the player's first fall through 3 counts as
		// a landing.
		lastY = p.transform.position.y;
	}

	static Transform Quarter (string name) {
		GameObject q = new GameObject (name) { tag = "Plataforma" };
		q.AddComponent<Rigidbody2D> ().gravityScale = 0;
		q.AddComponent<PolygonCollider2D> ().enabled = false;
		q.AddComponent<rotation> ();
		Child (q, "Animacion").AddComponent<Animator> ();
		return q.transform;
	}

	static GameObject Child (GameObject parent, string name) {
		GameObject child = new GameObject (name);
		parent.transform.children.Add (child.transform);
		return child;
	}

	// The quarter under the player is the newest; its top is at the radius in its name (cuarto300 at 3).
	static void Contacts () {
		if (!Engine.scene.Contains (hero.gameObject)) {
			return;
		}
		Transform t = hero.transform;
		// Substring(6) drops the six letters of cuarto, so any name whose rest is not a number
		// makes float.Parse throw.
		float top = float.Parse (spawn.ultimo.name.Substring (6)) / 100;
		// A quarter that replaced the previous one while the player was below its top counts as a
		// hit on its side.
		if (spawn.ultimo != under && lastY < top) {
			Engine.Send (hero, "OnCollisionEnter2D", new Collision2D { gameObject = new GameObject ("side") });
		}
		under = spawn.ultimo;
		// After a landing the velocity is zeroed, so with no other force the next step moves him
		// only to about 2.996 while lastY is 3. That counts as a landing again, so resting stays
		// true and the collision is not sent a second time.
		bool lands = t.position.y <= top && lastY >= top;
		if (lands) {
			t.position = new Vector3 (0, top, t.position.z);
			hero.rigidbody2D.velocity = new Vector2 (0, 0);
			if (!resting) {
				Engine.Send (hero, "OnCollisionEnter2D", new Collision2D { gameObject = under.gameObject });
			}
		}
		resting = lands;
		lastY = t.position.y;
	}

	public static string Command (string line) {
		int frames;
		if (!int.TryParse (line, out frames)) {
			frames = 1;
			// Each word sets input for a single frame, since Frame clears the keys afterwards and
			// moves touch on to Stationary or to none.
			if (line == "space") {
				Engine.keyDown = KeyCode.Space;
			} else if (line == "release") {
				Engine.keyUp = KeyCode.Space;
			} else if (line == "touch") {
				Engine.touch = TouchPhase.Began;
			} else if (line == "lift") {
				Engine.touch = TouchPhase.Ended;
			} else {
				return "commands: a number of frames, space, release, touch, lift";
			}
		}
		// The loop stops early once a level is loaded. A zero or negative count runs no frames and
		// only reports.
		for (int i = 0; i < frames && Engine.level == null; i++) {
			Engine.Frame ();
			Contacts ();
		}
		Transform q = spawn.ultimo;
		Color c = Camera.main.backgroundColor;
		string h = !Engine.scene.Contains (hero.gameObject) ? "player gone" : string.Format ("player at {0:0.00}{1}", hero.transform.position.y, hero.grounded ? " grounded" : "");
		return string.Format ("{0:0.00}s  under {1} at {2:0}°  {3}  background {4:0.00} {5:0.00} {6:0.00}  volume {7:0.00}", Engine.time, q.name, q.rotation.eulerAngles.z, h, c.r, c.g, c.b, Camera.main.GetComponent<AudioSource> ().volume);
	}

	static void Main () {
		Build ();
		string line;
		while (Engine.level == null && (line = System.Console.ReadLine ()) != null) {
			System.Console.WriteLine (Command (line.Trim ()));
		}
	}
}
