/*
 * Controls an underwater character that moves in four directions, by touch and by keyboard and
 * mouse. Each live Update runs touch input, then PC input, then facing. It also keeps the air bar
 * skala above the character and shrinks the bar while the vozduh timer runs, and 15 s without air
 * kills the character. Staying inside an object named "vozduh" refills air. Other trigger contacts
 * end the level, kill the character, or start scene scripts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PodVodoi : MonoBehaviour
{
	bool right = true;

	float rotete = 90f;

	Rigidbody controller;

	Animator animat;

	public LayerMask noBonus;

	float otklon;

	GameObject vzriv;

	CapsuleCollider collPersa;
	bool persKplastine;
	Transform plastina;
	float ojid1;

	public Transform skala;
	/// <summary>
	/// Seconds without air; OnTriggerStay resets it and any value above 15 is fatal.
	/// </summary>
	float vozduh;

	// Звук при прыжке
	AudioSource audioSo;
	public AudioClip vzrivZvuk;

	// Ходьба
	AudioSource persHodit;
	public AudioClip step;

	private float axisHodbi;
	private int napravlenie;
	private int verhNiz;
	private float shag;

	private bool konec;

	void Start()
	{
		persHodit = transform.GetComponent<AudioSource>();
		audioSo = GameObject.Find("Main Camera").GetComponent<AudioSource>();

		collPersa = GetComponent<CapsuleCollider> ();

		vzriv = transform.GetChild (1).gameObject;

		controller = GetComponent<Rigidbody>();
		animat = transform.GetChild(0).GetComponent<Animator>();
	}

	void Update()
	{
		if (!konec) {
			Upravlenie_Android ();
			UpravleniePc ();
			Povorot ();
			// Keeps the bar 0.3 above the character while leaving its own z.
			skala.position = new Vector3 (transform.position.x, transform.position.y + 0.3f, skala.position.z);
			vozduh += Time.deltaTime;
			// The bar loses 0.033 of x scale per second, clamped to 0..1. From the refill value
			// 0.5 it reaches about 0.005 at the 15 s death, so it follows the timer.
			skala.localScale = new Vector3 (Mathf.Clamp (skala.localScale.x - 0.033f * Time.deltaTime, 0, 1), skala.localScale.y, skala.localScale.z);
			if (vozduh > 15f) {
				Smert ();
			}
		}
	}

	void Vverh()
	{
	}

	void Vverh1()
	{
	}

	void Vniz()
	{
	}

	void Vniz1()
	{
	}

	/// <summary>
	/// Edits position directly with no wall checks: Horizontal moves at 4 units per second, the
	/// left mouse button moves up and the right one down, both at 3.
	/// </summary>
	void UpravleniePc()
	{
		if (Mathf.Abs (Input.GetAxis ("Horizontal")) > 0.01f) {
			controller.position = new Vector3 (controller.position.x + Input.GetAxis ("Horizontal") * Time.deltaTime * 4, controller.position.y, controller.position.z);
		}
		if (Input.GetMouseButton (0)) {
			controller.position = new Vector3 (controller.position.x, controller.position.y + Time.deltaTime * 3, controller.position.z);
		}
		if (Input.GetMouseButton (1)) {
			controller.position = new Vector3 (controller.position.x, controller.position.y - Time.deltaTime * 3, controller.position.z);
		}
	}

	// Коды управления на телефоне
	void Upravlenie_Android()
	{
		// Both values are cleared each frame, so only a touch held this frame moves the character.
		napravlenie = 0;
		verhNiz = 0;

		if (Input.touchCount > 0) {
			// The second touch is read before the first, so the first touch wins on conflicts. "A"
			// moves up and "B" down, each only when no noBonus collider lies within 0.3 units that
			// way.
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
					} else if (hit.collider.name == "A") {
						// Управление в верх
						// Сделал Управление в верх и в низ можно двигать через стены а так нельзя
						if (!Physics.Raycast (transform.position, Vector3.up, 0.3f, noBonus))
						{
							verhNiz = 1;
						}
					} else if (hit.collider.name == "B") {
						// Управление в низ
						if (!Physics.Raycast (transform.position, -Vector3.up, 0.3f, noBonus))
						{
							verhNiz = -1;
						}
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
				} else if (hit1.collider.name == "A") {
					// Управление в верх
					// Сделал Управление в верх и в низ можно двигать через стены а так нельзя 
					if (!Physics.Raycast (transform.position, Vector3.up, 0.3f, noBonus)) {
						verhNiz = 1;
					}
				} else if (hit1.collider.name == "B") {
					// Управление в низ
					if (!Physics.Raycast (transform.position, -Vector3.up, 0.3f, noBonus))
					{
						verhNiz = -1;
					}
				}
			}
			// Vertical motion is 3 units per second and happens only while a touch is down.
			controller.position = new Vector3 (controller.position.x, controller.position.y + verhNiz * Time.deltaTime * 3, controller.position.z);
		}

		shag += Time.deltaTime;
		// Footsteps play at most every 0.25 s during sideways or vertical motion.
		if (Mathf.Abs (axisHodbi) > 0.01f) 
		{
			if (shag > 0.25f) 
			{
				shag = 0;
				persHodit.PlayOneShot (step);
			}
			// The side rays clamp the target direction, not this frame's axisHodbi.
			if (Physics.Raycast (transform.position, Vector3.right, 0.35f, noBonus)) {
				napravlenie = Mathf.Clamp (napravlenie, -1, 0);
			}

			if (Physics.Raycast (transform.position, -Vector3.right, 0.35f, noBonus)) {
				napravlenie = Mathf.Clamp (napravlenie, 0, 1);
			}
			controller.position = new Vector3 (controller.position.x + axisHodbi * Time.deltaTime * 4, controller.position.y, controller.position.z);
		} 
		else if (verhNiz != 0 && shag > 0.25f)
		{
			shag = 0;
			persHodit.PlayOneShot (step);
		}

		// Eases to 0 at 3 per second against 5 for speeding up: 1 to 0 takes about 0.33 s, so the
		// character drifts after release.
		if (napravlenie == 0) {
			axisHodbi = Mathf.MoveTowards (axisHodbi, 0, 3f * Time.deltaTime);
		} else {
			najatoPravo (napravlenie);
		}
	}

	void najatoPravo(int pravo1_levoMinus1_stoit_nol)
	{
		
			axisHodbi = Mathf.MoveTowards (axisHodbi, napravlenie, 5f * Time.deltaTime);
	}

	// Повороты
	void Povorot()
	{
		// Adds the key axis and the touch axis, so opposite inputs can cancel and keep the
		// previous facing.
		if (Input.GetAxis ("Horizontal") + axisHodbi > 0.1f) {
			rotete = 0;
			right = true;
		} 
		else if(Input.GetAxis ("Horizontal") + axisHodbi < -0.1f)
		{
			rotete = 180;
			right = false;
		}
		transform.eulerAngles = new Vector3(0f, Mathf.Lerp(transform.eulerAngles.y, rotete, 5 * Time.deltaTime), 0f);
	}

	private void Smert()
	{
		// konec makes this run once and stops all control in Update.
		if(!konec)
		{
			audioSo.PlayOneShot (vzrivZvuk);
			konec = true;
			vzriv.SetActive (true);
			transform.GetChild (0).gameObject.SetActive (false);
			GetComponent<Rigidbody> ().isKinematic = true;
			GetComponent<CapsuleCollider> ().enabled = false;
			jizni.minusHP++;
		}
	}

	private void Reclam()
	{
		AdmobVNTIS_Interstitial._showInterstitial();
		print ("reclam");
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
		// Records the plate and enables its plastina5lvl script; its BoxCollider stays on here.
		if (other.name == "plastina") 
		{
			persKplastine = true;
			plastina = other.transform;
			other.GetComponent<plastina5lvl> ().enabled = true;
		}	
	}

	void OnTriggerStay(Collider other)
	{
		// Runs each physics step inside the air zone, holding the timer at 0 and the bar at 0.5.
		if (other.name == "vozduh") {
			vozduh = 0;
			skala.localScale = new Vector3 (0.5f, skala.localScale.y, skala.localScale.z);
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
