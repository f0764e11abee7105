// The host's part: builds a level in code in place of a scene file, holds the typed controls, runs
// frames of 1/60 s and prints what happened. Usage: dotnet run --project example -- land|water
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// Only the word "water" builds the water level; any other word, or none, builds the land level.
Uroven.Postroit (args.FirstOrDefault () == "water");
string stroka;
// Each line is a time in seconds and the controls held for it, as "0.5 > A" for 30 frames.
while ((stroka = Console.ReadLine ()) != null) {
	var chasti = stroka.Split (' ', StringSplitOptions.RemoveEmptyEntries);
	// A blank line, an unreadable or negative time, or an unknown control prints an error and runs
	// no frame.
	if (chasti.Length == 0 || !float.TryParse (chasti [0], NumberStyles.Float, CultureInfo.InvariantCulture, out float sekundi)
		|| sekundi < 0 || !Uroven.Igrat (sekundi, chasti [1..])) {
		Console.WriteLine ("error: " + stroka);
		continue;
	}
	Console.WriteLine (Uroven.Opisanie ());
}

/// <summary>The level of both heroes, with the ground's top at y = 0; the solid layer is 8.</summary>
public static class Uroven
{
	public static GameObject geroi, skala;
	/// <summary>
	/// Index 0 is the camera's source, index 1 the hero's; Igrat empties both, so Opisanie reports
	/// only the last command's sounds.
	/// </summary>
	public static AudioSource [] zvuki;
	static readonly Dictionary<string, Vector2> upravlenie = new Dictionary<string, Vector2> ();

	static GameObject Korobka (string imya, float x, float y, float shirina, float visota, bool trigger, Transform roditel = null)
	{
		var o = new GameObject (imya);
		o.transform.position = new Vector3 (x, y, 0);
		o.transform.parent = roditel;
		var c = o.AddComponent<BoxCollider> ();
		c.size = new Vector3 (shirina, visota, 2);
		c.isTrigger = trigger;
		return o;
	}

	static AudioClip Zvuk (string imya) => new AudioClip { name = imya };

	/// <summary>Empties the scene and builds the land level, or the water level.</summary>
	public static void Postroit (bool podVodoi)
	{
		// Host.Clear does not touch this class, so skala is reset here or a land build would still
		// print air from an earlier water build.
		Host.Clear ();
		skala = null;
		var kamera = new GameObject ("Main Camera");
		kamera.transform.position = new Vector3 (0, 0, -10);
		kamera.AddComponent<Camera> ();
		foreach (var (imya, x, y) in new [] { ("<", -4f, -3f), (">", -2f, -3f), ("A", 2f, -3f), ("B", 4f, -3f), ("vlevo", -4f, -5f), ("vpravo", -2f, -5f) }) {
			var knopka = Korobka (imya, x, y, 1, 1, false);
			// The box spans z -9 to -7, so the camera's ray from z = -10 meets it before any level
			// box at z = 0.
			knopka.transform.position = new Vector3 (x, y, -8);
			// A touch on < or > hits a box with no EventTrigger, so no pointer event fires for
			// them.
			if (imya.Length > 1 || imya == "A" || imya == "B")
				knopka.AddComponent<EventTrigger> ();
			upravlenie [imya] = new Vector2 (x, y);
		}

		geroi = new GameObject ("geroi");
		geroi.transform.position = new Vector3 (0, podVodoi ? 0.35f : 0.32f, 0);
		float masshtab = podVodoi ? 0.15f : 0.2f;
		geroi.transform.localScale = new Vector3 (masshtab, masshtab, masshtab);
		var telo = geroi.AddComponent<Rigidbody> ();
		telo.mass = 3;
		telo.useGravity = !podVodoi;
		var kapsula = geroi.AddComponent<CapsuleCollider> ();
		// As a stub box the land capsule is 3.65 × 0.2 = 0.73 tall, centred 0.048 up, so its
		// bottom is 0.32 + 0.048 − 0.365 = 0.003, just above the ground.
		kapsula.height = 3.65f;
		kapsula.center = new Vector3 (0, 0.24f, 0);
		zvuki = new [] { kamera.AddComponent<AudioSource> (), geroi.AddComponent<AudioSource> () };
		// Children are read by index: 'model' is child 0, whose Animator Opisanie reads, and
		// 'vzriv' child 1, hidden at first.
		new GameObject ("model").transform.parent = geroi.transform;
		geroi.transform.GetChild (0).gameObject.AddComponent<Animator> ();
		new GameObject ("vzriv").transform.parent = geroi.transform;
		geroi.transform.GetChild (1).gameObject.SetActive (false);

		foreach (var tverdi in new [] { Korobka ("zemlya", 10, -0.5f, 40, 1, false), Korobka ("stena", -4.25f, 1.5f, 0.5f, 3, false) })
			tverdi.layer = 8;
		// The enemy spans y 0.9 to 1.3, above a standing land hero's top at about 0.73, so only a
		// jump reaches it.
		Korobka ("vrag", -2, 1.1f, 0.5f, 0.4f, true).tag = "vrag";
		var zona = Korobka ("zona", 2, 0.5f, 0.5f, 1, true);
		zona.tag = "activacia";
		// Added disabled, so activPro's Start, which shows the hidden reward, waits until
		// something enables it.
		zona.AddComponent<activPro> ().enabled = false;
		new GameObject ("nagrada").transform.parent = zona.transform;
		zona.transform.GetChild (0).gameObject.SetActive (false);
		var zona3 = Korobka ("zona3", 4, 0.5f, 0.5f, 1, true);
		zona3.tag = "3lvl";
		zona3.AddComponent<animScr3_1> ().enabled = false;
		zona3.AddComponent<Animator> ();
		var plastina = Korobka ("plastina", 6, 0.5f, 0.5f, 1, true);
		plastina.AddComponent<plastina5lvl> ().enabled = false;
		new GameObject ("vid").transform.parent = plastina.transform;
		Korobka ("pol", 6, -0.25f, 1.5f, 0.5f, false, plastina.transform).layer = 8;
		Korobka ("finish", 14, 0.5f, 0.5f, 1, true).tag = "finish";

		if (podVodoi) {
			Korobka ("vozduh", -1, 0.5f, 0.5f, 1, true);
			skala = new GameObject ("skala");
			skala.transform.localScale = new Vector3 (0.5f, 0.1f, 1);
			var vodnii = geroi.AddComponent<PodVodoi> ();
			vodnii.noBonus = 1 << 8;
			vodnii.skala = skala.transform;
			vodnii.step = Zvuk ("grebok");
			vodnii.vzrivZvuk = Zvuk ("vzriv");
		} else {
			var zemnoi = geroi.AddComponent<Peremeshenie> ();
			zemnoi.noBonus = 1 << 8;
			zemnoi.step = Zvuk ("shag");
			zemnoi.jumpeZvuk = Zvuk ("prijok");
			zemnoi.vzrivZvuk = Zvuk ("vzriv");
			// Each button calls its hero method with true on PointerDown and false on PointerUp;
			// the water level adds no entries, so vlevo and vpravo do nothing there.
			foreach (var (imya, knopka) in new (string, Action<bool>) [] { ("vlevo", zemnoi.Vlevo), ("vpravo", zemnoi.Vpravo) })
				foreach (var (tip, najata) in new [] { (EventTriggerType.PointerDown, true), (EventTriggerType.PointerUp, false) }) {
					var zapis = new EventTrigger.Entry { eventID = tip };
					zapis.callback.AddListener (data => knopka (najata));
					GameObject.Find (imya).GetComponent<EventTrigger> ().triggers.Add (zapis);
				}
		}
	}

	/// <summary>Runs frames of 1/60 s for that long with those controls held; false (and nothing run) on an unknown control.</summary>
	public static bool Igrat (float sekundi, params string [] knopki)
	{
		// Names are checked before any input is set, so a bad one leaves input and scene
		// unchanged.
		if (knopki.Any (k => !upravlenie.ContainsKey (k) && !new [] { "left", "right", "mouse0", "mouse1" }.Contains (k)))
			return false;
		Input.touches = knopki.Where (upravlenie.ContainsKey).Select (k => upravlenie [k]).ToList ();
		Input.horizontal = knopki.Contains ("right") ? 1 : knopki.Contains ("left") ? -1 : 0;
		Input.mouse = new [] { knopki.Contains ("mouse0"), knopki.Contains ("mouse1") };
		foreach (var z in zvuki)
			z.played.Clear ();
		// 0.05 s gives 3 frames; under 1/120 s gives none, yet still counts as accepted.
		for (int i = 0; i < Math.Round (sekundi * 60); i++)
			Host.RunFrame (1 / 60f);
		return true;
	}

	public static string Opisanie ()
	{
		var animat = geroi.transform.GetChild (0).GetComponent<Animator> ();
		var pos = geroi.transform.position;
		// sounds gives each clip name with its count, as shag*3, in order of first play.
		string s = string.Format (CultureInfo.InvariantCulture, "t={0:0.00} x={1:0.00} y={2:0.00} angle={3:0} ", Time.time, pos.x, pos.y, geroi.transform.eulerAngles.y)
			+ string.Join (" ", new [] { "idet", "polet", "prignutsya" }.Select (b => b + "=" + animat.GetBool (b)))
			+ " parent=" + (geroi.transform.parent?.name ?? "none")
			+ " sounds=" + string.Join (",", zvuki.SelectMany (z => z.played).GroupBy (c => c.name).Select (g => g.Key + "*" + g.Count ()))
			+ " scene=" + SceneManager.GetActiveScene ().buildIndex + " minusHP=" + jizni.minusHP
			+ " nagrada=" + (GameObject.Find ("nagrada") != null) + " napravo=" + GameObject.Find ("zona3").GetComponent<Animator> ().GetBool ("napravo");
		return skala == null ? s : s + string.Format (CultureInfo.InvariantCulture, " air={0:0.000}", skala.transform.localScale.x);
	}
}
