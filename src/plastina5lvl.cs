using UnityEngine;

/// <summary>
/// On a platform: while enabled (while it is ridden) it moves the platform, and so its rider,
/// along x.
/// </summary>
public class plastina5lvl : MonoBehaviour
{
	public float skorost = 1f;

	void Update()
	{
		transform.position = transform.position + Vector3.right * skorost * Time.deltaTime;
	}
}
