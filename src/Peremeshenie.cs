/*
 * Drives a side-scrolling player character. Start hooks the on-screen "A" and "B" objects to jump
 * and crouch handlers. Each Update turns button direction, touches and ground raycasts into
 * horizontal motion, jumps, footsteps, facing and animator flags. The fields najato and
 * uderjanie_prijka link the jump button to the grounded check: a press sets up a jump that fires
 * on the next grounded frame, and a held press can boost it. Trigger contacts end the level, kill
 * the character, start scene scripts, or attach it to a plate, where normal control stops until
 * crouching detaches it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Peremeshenie : MonoBehaviour
{
	bool right = true;

	float rotete = 90f;

	Rigidbody controller;

	Animator animat;

	public LayerMask noBonus;

	float otklon;
	/// <summary>
	/// Seconds since the last jump started. The upward boost applies only while this lies between
	/// 0.3 and 0.5, and releasing A sets it to 3 to close that window.
	/// </summary>
	float uderjanie_prijka;

	bool prignulsya;

	GameObject vzriv;

	CapsuleCollider collPersa;
	bool persKplastine;
	Transform plastina;
	/// <summary>
	/// Seconds since the character left a plate; after 1 s the plate's child 1 is shown again.
	/// </summary>
	float ojid1;

	// Звук при прыжке
	AudioSource audioSo;
	public AudioClip jumpeZvuk;
	public AudioClip vzrivZvuk;

	// Ходьба
	AudioSource persHodit;
	public AudioClip step;

	private float axisHodbi;
	private int napravlenie;
	/// <summary>
	/// Set to false when A is pressed; the next grounded frame jumps and sets it back to true.
	/// </summary>
	private bool najato;
	private float shag;

	private bool konec;

	/// <summary>
	/// Holds -1, 0 or 1 from the Vlevo and Vpravo handlers; each control frame starts from this
	/// value before touches override it.
	/// </summary>
	private int napravlenieKnopkami;

	void Start()
	{
		audioSo = GameObject.Find("Main Camera").GetComponent<AudioSource>();
		persHodit = transform.GetComponent<AudioSource>();

		collPersa = GetComponent<CapsuleCollider> ();

		// Child 1 is the explosion object shown on death and child 0 holds the Animator and model,
		// so the child order matters.
		vzriv = transform.GetChild (1).gameObject;

		controller = GetComponent<Rigidbody>();
		animat = transform.GetChild(0).GetComponent<Animator>();
		

		{
			// Needs scene objects named "A" and "B" with EventTrigger components; A's press and
			// release go to Prigaet and Prigaet1, and B's go to crouch and stand.
			var eventTrigger = GameObject.Find("A").transform.GetComponent<UnityEngine.EventSystems.EventTrigger>();
			UnityEngine.EventSystems.EventTrigger.Entry pointerDown = new UnityEngine.EventSystems.EventTrigger.Entry();
			pointerDown.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
			pointerDown.callback.AddListener((data) => { Prigaet(); });
			eventTrigger.triggers.Add(pointerDown);

			UnityEngine.EventSystems.EventTrigger.Entry pointerUp = new UnityEngine.EventSystems.EventTrigger.Entry();
			pointerUp.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
			pointerUp.callback.AddListener((data) => { Prigaet1(); });
			eventTrigger.triggers.Add(pointerUp);
		}

		{
			var eventTrigger = GameObject.Find("B").transform.GetComponent<UnityEngine.EventSystems.EventTrigger>();
			UnityEngine.EventSystems.EventTrigger.Entry pointerDown = new UnityEngine.EventSystems.EventTrigger.Entry();
			pointerDown.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
			pointerDown.callback.AddListener((data) => { Priginaetsya(); });
			eventTrigger.triggers.Add(pointerDown);

			UnityEngine.EventSystems.EventTrigger.Entry pointerUp = new UnityEngine.EventSystems.EventTrigger.Entry();
			pointerUp.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
			pointerUp.callback.AddListener((data) => { Priginaetsya1(); });
			eventTrigger.triggers.Add(pointerUp);
		}
		
	}

	void Update()
	{
		if (!persKplastine) {
			uderjanie_prijka += Time.deltaTime;
			if (!konec) {
				Upravlenie_Android ();
				Povorot ();
			}
			ojid1 += Time.deltaTime;
			if (ojid1 > 1 && null != plastina) {
				plastina.GetChild (1).gameObject.SetActive (true);
			}
		} else {
			// While on a plate the character is parented to it and slides its local x toward the
			// plate's centre at 0.01 units per second, with controls off.
			transform.parent = plastina;
			controller.transform.localPosition = Vector3.MoveTowards (controller.transform.localPosition,
				new Vector3 (0.000282f, controller.transform.localPosition.y, controller.transform.localPosition.z), 0.01f * Time.deltaTime);
			animat.SetBool ("idet", false);
		}
	}

	/// <summary>
	/// Fits press and release events: true selects a direction and false clears it, so releasing
	/// either button stops button-driven motion.
	/// </summary>
	public void Vlevo(bool vlevo)
	{
		if (vlevo) 
		{
			napravlenieKnopkami = -1;
		} else 
		{
			napravlenieKnopkami = 0;
		}
	}

	public void Vpravo(bool vpravo)
	{
		if (vpravo) 
		{
			napravlenieKnopkami = 1;
		} else 
		{
			napravlenieKnopkami = 0;
		}
	}

	// Коды управления на телефоне
	void Upravlenie_Android()
	{
		napravlenie = napravlenieKnopkami;

		if (Input.touchCount > 0) {
			// The second touch is tested before the first, so when both hit arrows the first touch
			// wins. Touching anything else within 3 units during a jump that is 0.3 to 0.5 s old
			// adds 1 to vertical velocity each frame.
			if (Input.touchCount > 1) {
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay (Input.GetTouch (1).position);
				if (Physics.Raycast (ray, out hit, 3)) {
					if (hit.collider.name == ">" || hit.collider.name == "<") {

						//Управление в право
						if (hit.collider.name == ">") {
							napravlenie = 1;
						} else {
							napravlenie = -1;
						}
					}
					else if (najato && uderjanie_prijka > 0.3f && uderjanie_prijka < 0.5f) {
						controller.velocity = new Vector3 (controller.velocity.x, controller.velocity.y + 1, controller.velocity.z);
					}
				}
			}
			Ray ray1 = Camera.main.ScreenPointToRay (Input.GetTouch (0).position);
			RaycastHit hit1;
			if (Physics.Raycast (ray1, out hit1, 3)) {
				if (hit1.collider.name == ">" || hit1.collider.name == "<") {

					//Управление в право
					if (hit1.collider.name == ">") {
						napravlenie = 1;
					} else {
						napravlenie = -1;
					}
				}
				else if (najato && uderjanie_prijka > 0.3f && uderjanie_prijka < 0.5f) {
					controller.velocity = new Vector3 (controller.velocity.x, controller.velocity.y + 1, controller.velocity.z);
				}
			}
		}

		// Motion uses axisHodbi from the last frame; the side rays only clamp the target
		// direction, so a noBonus wall within 0.35 units stops new push toward it. Crouching
		// freezes horizontal motion.
		if (Mathf.Abs (axisHodbi) > 0.01f && !prignulsya) {
			{
				if (Physics.Raycast (transform.position, Vector3.right, 0.35f, noBonus)) {
					napravlenie = Mathf.Clamp (napravlenie, -1, 0);
				}

				if (Physics.Raycast (transform.position, -Vector3.right, 0.35f, noBonus)) {
					napravlenie = Mathf.Clamp (napravlenie, 0, 1);
				}
			}
			controller.position = new Vector3 (controller.position.x + axisHodbi * Time.deltaTime * 7, controller.position.y, controller.position.z);
			animat.SetBool ("idet", true);
		} else {
			animat.SetBool ("idet", false);
		}

		// axisHodbi eases toward the target at 5 per second but back to 0 at 15 per second: 0 to 1
		// takes 0.2 s, and 1 to 0 about 0.07 s.
		if (napravlenie == 0) {
			axisHodbi = Mathf.MoveTowards (axisHodbi, 0, 15f * Time.deltaTime);
		} else {
			najatoPravo (napravlenie);
		}



		shag += Time.deltaTime;
		// Grounded means a noBonus collider within 0.5 units below; footsteps then play at most
		// every 0.15 s while a direction is held.
		if (Physics.Raycast (transform.position, -Vector3.up, 0.5f, noBonus)) {
			prijok_mojno = 0;
			if (napravlenie != 0 && !prignulsya) {
				if (shag > 0.15f) 
				{
					shag = 0;
					persHodit.PlayOneShot (step);
				}
			}

			// A pending press jumps with a 13-unit upward impulse; a press made in the air stays
			// pending until landing.
			if (!najato) {
				uderjanie_prijka = 0;
				controller.AddForce (Vector3.up * 13f, ForceMode.Impulse);
				najato = true;
			}
			animat.SetBool ("polet", false);
		} else {
			animat.SetBool ("polet", true);
		}
	}

	/// <summary>
	/// Reads the field napravlenie, not its parameter; the caller passes that same field.
	/// </summary>
	void najatoPravo(int pravo1_levoMinus1_stoit_nol)
	{
		
			axisHodbi = Mathf.MoveTowards (axisHodbi, napravlenie, 5f * Time.deltaTime);
	}

	// Повороты
	void Povorot()
	{
		// The target yaw is 0 for right and 180 for left, and the last target stays while input is
		// within ±0.1. Until the first input the start value 90 is the target.
		if (Input.GetAxis ("Horizontal") > 0.1f || axisHodbi > 0.1f) {
			rotete = 0;
			right = true;
		} 
		else if(Input.GetAxis ("Horizontal") < -0.1f || axisHodbi < -0.1f)
		{
			rotete = 180;
			right = false;
		}
		transform.eulerAngles = new Vector3(0f, Mathf.Lerp(transform.eulerAngles.y, rotete, 5 * Time.deltaTime), 0f);
	}

	private void Prigaet()
	{
		audioSo.PlayOneShot (jumpeZvuk);
		najato = false;
	}

	private void Prigaet1()
	{
		// 3 is past the 0.5 s boost window, so releasing A stops the boost in the air.
		uderjanie_prijka = 3;	
		animat.SetBool ("polet", false);
	}

	private float prijok_mojno;

	private void Smert()
	{
		// konec makes this run once and stops control in Update; the explosion replaces the hidden
		// model, and physics and colliders are switched off.
		if(!konec)
		{
			audioSo.PlayOneShot (vzrivZvuk);
			konec = true;
			vzriv.SetActive (true);
			transform.GetChild (0).gameObject.SetActive (false);
			GetComponent<Rigidbody> ().isKinematic = true;
			GetComponent<CapsuleCollider> ().enabled = false;
            if (null != GetComponent<BoxCollider>())
            {
                GetComponent<BoxCollider>().enabled = false;
            }
			jizni.minusHP++;
		}
	}

	private void Priginaetsya() 
	{
		
		animat.SetBool ("prignutsya", true);
		prignulsya = true;
		// The capsule shrinks from 3.65 to 2 and its centre drops.
		collPersa.height = 2;
		collPersa.center = new Vector3 (0, -0.3f, 0);
		// Crouching on a plate detaches from it. The plate's BoxCollider comes back after 1 s, so
		// the trigger cannot reattach at once.
		if (persKplastine) 
		{
			ojid1 = 0;
			transform.parent = null;
			persKplastine = false;
			plastina.GetChild (1).gameObject.SetActive (false);
			plastina.GetComponent<plastina5lvl>().enabled = false;
			// Invoke finds the method by name, so renaming CollPlastiniInvoke breaks this call.
			Invoke ("CollPlastiniInvoke", 1f);
		}
	}

	private void Priginaetsya1() 
	{
		animat.SetBool ("prignutsya", false);
		prignulsya = false;
		collPersa.height = 3.65f;
		collPersa.center = new Vector3 (0, 0.24f, 0);
	}

	private void CollPlastiniInvoke()
	{
		plastina.GetComponent<BoxCollider> ().enabled = true;
	}

	void OnTriggerEnter(Collider other)
	{
		// These are independent ifs, so one collider can match several.
		if (other.tag == "finish") {
			SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
			this.enabled = false;
		}
		if (other.tag == "vrag") {
			Smert ();
		}
		if (other.tag == "activacia") {
			other.transform.GetComponent<activPro> ().enabled = true;
		}
		if (other.tag == "3lvl")
		{
			other.transform.GetComponent<animScr3_1> ().napravo = true;
			other.transform.GetComponent<animScr3_1> ().enabled = true;
		}
		// Disabling the plate's BoxCollider makes this contact fire once per attachment.
		if (other.name == "plastina") 
		{
			persKplastine = true;
			plastina = other.transform;
			other.GetComponent<plastina5lvl> ().enabled = true;
			plastina.GetComponent<BoxCollider> ().enabled = false;
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Leaving clears napravo but keeps the component enabled.
		if (other.tag == "3lvl")
		{
			other.transform.GetComponent<animScr3_1> ().napravo = false;
		}
	}
}
