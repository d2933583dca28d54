using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Carries no state or behaviour; only its presence on a GameObject can matter.
/// </summary>
public class IgnoreAsParent : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
