using UnityEngine;

/// <summary>
/// On a level-3 zone: while enabled it hands napravo to its object's Animator.
/// </summary>
public class animScr3_1 : MonoBehaviour
{
	public bool napravo;

	Animator animat;

	void Start()
	{
		animat = GetComponent<Animator> ();
	}

	void Update()
	{
		animat.SetBool ("napravo", napravo);
	}
}
