using UnityEngine;

/// <summary>
/// The lives counter: each hero adds one to minusHP when it dies.
/// </summary>
public class jizni : MonoBehaviour
{
	public static int minusHP;
}
