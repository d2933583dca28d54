/*
 * Has empty Start and Update methods and adds no behaviour of its own.
 */
using UnityEngine;

public class SelectableChild : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}
}
