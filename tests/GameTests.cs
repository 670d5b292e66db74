/*
 * The tests drive the scene through Game.Build and Game.Command, as the console does. They check
 * the scripts only by what those leave in public fields, in Engine.scene, on the camera and in
 * Engine.level. Each test calls Build first, because Game and Engine keep their state in static
 * fields.
 */
using UnityEngine;
using Xunit;

public class GameTests {
	[Fact]
	public void SpawnsAQuarterBehindTheNewestAndNever350After250 () {
		for (int i = 0; i < 30; i++) {
			Game.Build ();
			Transform first = Game.spawn.ultimo;
			// Renaming the first quarter sets up the case checked below, where the next quarter
			// must be a 250 or a 300.
			first.name = "cuarto250";
			while (Game.spawn.ultimo == first) {
				Game.Command ("1");
			}
			Transform next = Game.spawn.ultimo;
			Assert.Contains (next.name, new[] { "cuarto250", "cuarto300" });
			// The new quarter is turned 90 degrees less than the first, compared to 3 decimals.
			Assert.Equal (first.rotation.eulerAngles.z - 90, next.rotation.eulerAngles.z, 3);
			Assert.True (first.GetComponent<PolygonCollider2D> ().enabled);
			Assert.False (next.GetComponent<PolygonCollider2D> ().enabled);
		}
	}

	[Fact]
	public void CentreReachesTheTargetInOneSecondAndBackgroundHalfway () {
		Game.Build ();
		// The first frame also runs Start, so 51 frames give 50 steps of 0.02 s, which is one
		// second. The background should then sit midway between 0.5, 0, 0 and the target: a target
		// red of 0.1 gives 0.3.
		Game.Command ("51");
		Color target = Game.spawn.centro.GetComponent<SpriteRenderer> ().color;
		Color background = Camera.main.backgroundColor;
		Assert.Equal ((0.5f + target.r) / 2, background.r, 3);
		Assert.Equal (target.g / 2, background.g, 3);
		Assert.Equal (target.b / 2, background.b, 3);
	}

	static float Apex (params string[] commands) {
		Game.Build ();
		// Twenty frames let the player fall from 3.5 onto the first quarter's top at 3 before any
		// input.
		Game.Command ("20");
		foreach (string command in commands) {
			Game.Command (command);
		}
		float apex = 0;
		// If the commands give no upward velocity, the loop never runs and the apex is 0.
		while (Game.hero.rigidbody2D.velocity.y > 0) {
			Game.Command ("1");
			apex = System.Math.Max (apex, Game.hero.transform.position.y);
			Assert.Equal (0, Game.hero.transform.position.x);
		}
		return apex;
	}

	[Fact]
	public void SpaceJumpsFromTheGroundHigherWhenHeldAndNotInMidAir () {
		float tap = Apex ("space", "release");
		Assert.True (tap > 4);
		Assert.True (Apex ("space", "15", "release") > tap + 0.5f);
		// A second press while in mid-air must leave the apex unchanged, to 4 decimals.
		Assert.Equal (tap, Apex ("space", "release", "15", "space", "release"), 4);
	}

	[Fact]
	public void LandingOnTheQuarterSetsGrounded () {
		Game.Build ();
		Game.Command ("5");
		Assert.False (Game.hero.grounded);
		Game.Command ("20");
		Assert.True (Game.hero.grounded);
		Assert.Equal (3f, Game.hero.transform.position.y);
	}

	[Fact]
	public void QuartersSpinFasterUpTo120AndGoOneSecondAfter355 () {
		Game.Build ();
		Transform quarter = Game.spawn.ultimo;
		Game.spawn.timeSince = 60;
		Game.Command ("1");
		Assert.Equal (100, quarter.rigidbody2D.angularVelocity, 1);
		Game.spawn.timeSince = 500;
		Game.Command ("1");
		Assert.Equal (120, quarter.rigidbody2D.angularVelocity);
		quarter.rotation = Quaternion.Euler (0, 0, 355);
		Game.Command ("1");
		Assert.True (quarter.Find ("Animacion").GetComponent<Animator> ().GetBool ("Kill"));
		// After the frame that set Kill, 48 frames keep the quarter and the 49th removes it, so
		// together with the Kill frame that is 50 steps, or one second.
		Game.Command ("48");
		Assert.Contains (quarter.gameObject, Engine.scene);
		Game.Command ("1");
		Assert.DoesNotContain (quarter.gameObject, Engine.scene);
	}

	[Fact]
	public void HittingASideEndsTheGameAndAPlatformDoesNot () {
		Game.Build ();
		Game.Command ("20");
		Assert.False (Game.spawn.gameOver);
		// The side hit is sent directly, as Contacts would send it.
		Engine.Send (Game.hero, "OnCollisionEnter2D", new Collision2D { gameObject = new GameObject ("side") });
		Game.Command ("1");
		Assert.DoesNotContain (Game.hero.gameObject, Engine.scene);
		Transform piece = Engine.scene.Find (go => go.name == "playerRoto").transform.Find ("p1");
		Game.Command ("50");
		Assert.True (piece.rigidbody2D.velocity.x > 0);
		Assert.Equal (0.5f, Camera.main.GetComponent<AudioSource> ().volume, 1);
		Assert.Null (Engine.level);
		Game.Command ("50");
		Assert.Equal ("GameOver", Engine.level);
	}
}
