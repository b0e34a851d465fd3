using UnityEngine;

namespace V
{
	/// <summary>
	/// Turns its own object off at start and warns that it should be removed.
	/// </summary>
	public class Dev : MonoBehaviour
	{
		// Start is called before the first frame update
		void Start()
		{
			gameObject.SetActive(false);
			Debug.LogWarning($"[{gameObject.name}]: kill or setactive me!");
		}
	}
}
