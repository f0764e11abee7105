/*
 * Plays the example's levels through the stub's frame loop and checks the hero's position,
 * animator flags, sounds, parent and scene index after each burst of held controls. Na_Zemle and
 * Pod_Vodoi build a fresh level through the base constructor, zero the static life counter and run
 * one idle second before each test. Uroven, jizni, Input and Host all keep static state, so the
 * assembly attribute turns off parallel runs, which would share one scene. Smert builds its own
 * level to place two enemies on the hero at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test plays a freshly built level of the example through the stand-in's frames.</summary>
public abstract class Uroven_Test
{
	protected Uroven_Test (bool podVodoi)
	{
		Uroven.Postroit (podVodoi);
		jizni.minusHP = 0;
		Uroven.Igrat (1);
	}

	protected static Vector3 Pos => Uroven.geroi.transform.position;
	protected static bool Bool (string imya) => Uroven.geroi.transform.GetChild (0).GetComponent<Animator> ().GetBool (imya);
	/// <summary>
	/// Holds only the clips played during the last Igrat call, which empties both sources first.
	/// </summary>
	protected static string [] Zvuki => Uroven.zvuki.SelectMany (z => z.played).Select (c => c.name).ToArray ();
	protected static void Postavit (float x) => Uroven.geroi.transform.position = new Vector3 (x, Pos.y, 0);
	/// <summary>
	/// Find skips inactive objects, so Na on a hidden object ends in a NullReferenceException.
	/// </summary>
	protected static T Na<T> (string imya) where T : class => GameObject.Find (imya).GetComponent<T> ();

	protected static void Umer ()
	{
		Assert.Equal (1, jizni.minusHP);
		Assert.Contains ("vzriv", Zvuki);
		Assert.True (Uroven.geroi.transform.GetChild (1).gameObject.activeSelf);
		Assert.False (Uroven.geroi.transform.GetChild (0).gameObject.activeSelf);
		Assert.True (Na<Rigidbody> ("geroi").isKinematic);
		Assert.False (Na<CapsuleCollider> ("geroi").enabled);
	}

	protected static void Finish<T> () where T : MonoBehaviour
	{
		// Index 1 can only come from LoadScene, since only it and Host.Clear set the stub's index.
		Assert.Equal (1, SceneManager.GetActiveScene ().buildIndex);
		Assert.False (Na<T> ("geroi").enabled);
	}
}

public class Na_Zemle : Uroven_Test
{
	public Na_Zemle () : base (false) { }

	[Fact]
	public void Arrows_walk_and_turn ()
	{
		Uroven.Igrat (0.5f, ">");
		Assert.InRange (Pos.x, 2.7f, 3.5f);
		Assert.True (Bool ("idet"));
		Assert.InRange (Uroven.geroi.transform.eulerAngles.y, 0, 10);
		// The three steps all fall in these 30 frames, as Igrat empties the sound lists first.
		Assert.Equal (3, Zvuki.Count (z => z == "shag"));
		Uroven.Igrat (1, "left");
		Assert.False (Bool ("idet"));
		Assert.InRange (Uroven.geroi.transform.eulerAngles.y, 170, 180);
	}

	[Fact]
	public void Held_buttons_walk_right_and_left ()
	{
		Uroven.Igrat (0.5f, "vpravo");
		Assert.InRange (Pos.x, 2.7f, 3.5f);
		Uroven.Igrat (1, "vlevo");
		Assert.InRange (Pos.x, -3, 0);
		// No controls means no touches, so the stub sends PointerUp to vlevo's trigger.
		Uroven.Igrat (0.5f);
		Assert.False (Bool ("idet"));
	}

	[Fact]
	public void Stops_short_of_a_wall ()
	{
		// The wall's right face is at -4.0 and the capsule is 0.5 × 0.2 = 0.1 half wide, so
		// touching it would leave x at -3.9; the range needs the hero to stop before that.
		Postavit (-3.6f);
		Uroven.Igrat (0.3f, "<");
		Assert.InRange (Pos.x, -3.8f, -3.6f);
	}

	[Fact]
	public void Jump_and_lift_while_held ()
	{
		Uroven.Igrat (0.05f, "A");
		Assert.Equal (new [] { "prijok" }, Zvuki);
		Uroven.Igrat (0.4f);
		Assert.InRange (Pos.y, 1.1f, 1.4f);
		Assert.True (Bool ("polet"));
		Uroven.Igrat (1);
		Assert.False (Bool ("polet"));
		Uroven.Igrat (0.5f, "A");
		Assert.True (Pos.y > 2);
	}

	[Fact]
	public void Jump_starts_only_from_the_ground_once_per_press ()
	{
		Uroven.Igrat (0.05f, "A");
		Uroven.Igrat (0.4f);
		// A second press in mid-air must not start a new jump: within a second the hero is back at
		// rest, 0.3–0.33.
		Uroven.Igrat (0.05f, "A");
		Uroven.Igrat (0.3f);
		Assert.InRange (Pos.y, 0.5f, 0.8f);
		Uroven.Igrat (0.1f);
		Assert.True (Pos.y > 0.4f);
		Uroven.Igrat (1);
		Assert.InRange (Pos.y, 0.3f, 0.33f);
	}

	[Fact]
	public void Crouch_shrinks_the_capsule_and_does_not_walk ()
	{
		var kapsula = Na<CapsuleCollider> ("geroi");
		Uroven.Igrat (0.5f, "B", ">");
		Assert.True (Bool ("prignutsya"));
		Assert.Equal ((2f, -0.3f), (kapsula.height, kapsula.center.y));
		Assert.Equal (0, Pos.x);
		Uroven.Igrat (0.1f);
		Assert.False (Bool ("prignutsya"));
		Assert.Equal ((3.65f, 0.24f), (kapsula.height, kapsula.center.y));
	}

	[Fact]
	public void Walking_under_an_enemy_is_safe_jumping_into_it_kills ()
	{
		// Walking left toward the enemy at x = -2 and standing still must cost no life; jumping
		// then does.
		Uroven.Igrat (0.35f, "<");
		Uroven.Igrat (0.5f);
		Assert.Equal (0, jizni.minusHP);
		Uroven.Igrat (0.1f, "A");
		Umer ();
		float x = Pos.x;
		Uroven.Igrat (0.5f, ">");
		Assert.Equal (x, Pos.x);
	}

	[Fact]
	public void Finish_loads_the_next_scene ()
	{
		Postavit (12);
		Uroven.Igrat (0.5f, ">");
		Finish<Peremeshenie> ();
	}

	[Fact]
	public void Activation_zone_shows_what_it_held ()
	{
		Assert.Null (GameObject.Find ("nagrada"));
		Uroven.Igrat (0.4f, ">");
		Assert.True (Na<activPro> ("zona").enabled);
		Assert.NotNull (GameObject.Find ("nagrada"));
	}

	[Fact]
	public void Level3_zone_sets_napravo_until_left ()
	{
		var animat = Na<Animator> ("zona3");
		Uroven.Igrat (0.6f, ">");
		Uroven.Igrat (1);
		Assert.True (animat.GetBool ("napravo"));
		Uroven.Igrat (0.4f, ">");
		Assert.False (animat.GetBool ("napravo"));
	}

	[Fact]
	public void Rides_a_platform_and_crouches_off_it ()
	{
		var plastina = GameObject.Find ("plastina");
		Uroven.Igrat (1, ">");
		Assert.Equal ("plastina", Uroven.geroi.transform.parent.name);
		Assert.False (plastina.GetComponent<BoxCollider> ().enabled);
		float x = Pos.x;
		Uroven.Igrat (1, ">");
		// Pos follows the parent, so the 0.9–1.1 gain matches the platform's skorost of 1 unit/s
		// over 60 frames.
		Assert.InRange (Pos.x - x, 0.9f, 1.1f);
		Uroven.Igrat (0.1f, "B");
		Assert.Null (Uroven.geroi.transform.parent);
		Assert.False (plastina.GetComponent<plastina5lvl> ().enabled);
		x = plastina.transform.position.x;
		Uroven.Igrat (0.8f, ">");
		// After the hero leaves, the platform stays put, with its box and child 1 'pol' off, for
		// 0.8 s; within 0.2 s more both are back.
		Assert.Equal (x, plastina.transform.position.x);
		Assert.False (plastina.GetComponent<BoxCollider> ().enabled);
		Assert.False (plastina.transform.GetChild (1).gameObject.activeSelf);
		Uroven.Igrat (0.2f);
		Assert.True (plastina.GetComponent<BoxCollider> ().enabled);
		Assert.True (plastina.transform.GetChild (1).gameObject.activeSelf);
	}
}

public class Pod_Vodoi : Uroven_Test
{
	public Pod_Vodoi () : base (true) { }

	[Fact]
	public void Arrows_swim_sideways_with_a_long_drift ()
	{
		Uroven.Igrat (0.5f, ">");
		Assert.InRange (Pos.x, 1.4f, 1.7f);
		Assert.Equal (2, Zvuki.Length);
		Uroven.Igrat (1);
		Assert.InRange (Pos.x, 2.2f, 2.4f);
		Assert.InRange (Uroven.geroi.transform.eulerAngles.y, 0, 10);
	}

	[Fact]
	public void Up_and_down_but_not_through_the_ground ()
	{
		Uroven.Igrat (0.3f, "A");
		Assert.InRange (Pos.y, 1.2f, 1.3f);
		Uroven.Igrat (1, "B");
		Assert.InRange (Pos.y, 0.25f, 0.3f);
	}

	[Fact]
	public void Pc_keys_and_mouse_buttons ()
	{
		Uroven.Igrat (0.5f, "right");
		Assert.InRange (Pos.x, 1.99f, 2.01f);
		Assert.InRange (Uroven.geroi.transform.eulerAngles.y, 0, 10);
		Uroven.Igrat (0.3f, "mouse0");
		Assert.InRange (Pos.y, 1.2f, 1.3f);
		Uroven.Igrat (0.2f, "mouse1");
		Assert.InRange (Pos.y, 0.6f, 0.7f);
	}

	[Fact]
	public void Air_runs_out_and_drowns_once ()
	{
		Uroven.Igrat (4);
		// The air bar, 0.5 wide at build, has shrunk to about a third after these 4 s plus the
		// constructor's 1 s, and sits exactly 0.3 above the hero.
		Assert.InRange (Uroven.skala.transform.localScale.x, 0.33f, 0.34f);
		Assert.Equal ((Pos.x, Pos.y + 0.3f), (Uroven.skala.transform.position.x, Uroven.skala.transform.position.y));
		Assert.Equal (0, jizni.minusHP);
		Uroven.Igrat (10.1f);
		Umer ();
		Uroven.Igrat (16);
		Assert.Equal (1, jizni.minusHP);
	}

	[Fact]
	public void Air_zone_restarts_the_air ()
	{
		Uroven.Igrat (10);
		Uroven.Igrat (0.4f, "<");
		// Passing the air trigger at x = -1 sets the bar back to exactly 0.5.
		Assert.Equal (0.5f, Uroven.skala.transform.localScale.x);
		Uroven.Igrat (14);
		Assert.Equal (0, jizni.minusHP);
	}

	[Fact]
	public void Zones_platform_and_finish ()
	{
		Uroven.Igrat (1.1f, ">");
		Assert.True (Na<Animator> ("zona3").GetBool ("napravo"));
		Assert.NotNull (GameObject.Find ("nagrada"));
		Uroven.Igrat (1.5f, ">");
		Assert.False (Na<Animator> ("zona3").GetBool ("napravo"));
		Assert.True (Na<plastina5lvl> ("plastina").enabled);
		Assert.Null (Uroven.geroi.transform.parent);
		Uroven.Igrat (2, ">");
		Finish<PodVodoi> ();
	}
}

public class Smert
{
	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void Two_enemy_contacts_in_one_frame_cost_one_life (bool podVodoi)
	{
		Uroven.Postroit (podVodoi);
		jizni.minusHP = 0;
		for (int i = 0; i < 2; i++) {
			// Both enemy boxes overlap the hero from the first frame, so two trigger messages
			// arrive in one frame; only one life may go.
			var vrag = new GameObject ("vrag") { tag = "vrag" };
			vrag.transform.position = new Vector3 (0, 0.5f, 0);
			vrag.AddComponent<BoxCollider> ().isTrigger = true;
		}
		Uroven.Igrat (0.5f);
		Assert.Equal (1, jizni.minusHP);
	}
}
