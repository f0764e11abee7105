using UnityEngine;

/// <summary>
/// Disabled in the scene until the hero enters its activation zone; once enabled it shows the
/// children that the zone held back.
/// </summary>
public class activPro : MonoBehaviour
{
	void Start()
	{
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (true);
		}
	}
}
