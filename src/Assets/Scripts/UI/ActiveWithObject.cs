/*
 * Keeps objectToActivate active exactly while this component is enabled, and does nothing if none
 * is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ActiveWithObject : MonoBehaviour
{
    public GameObject objectToActivate;

	private void OnEnable()
	{
		if (objectToActivate)
			objectToActivate.SetActive(true);
	}

	private void OnDisable()
	{
		if (objectToActivate)
			objectToActivate.SetActive(false);
	}
}
