/*
 * Shows or hides one assigned window, so UI buttons can open and close it.
 */
using UnityEngine;

public class MissionButton : MonoBehaviour
{
	public GameObject window;

	public void OpenWindow()
	{
		window.SetActive(true);
	}

	public void CloseWindow()
	{
		window.SetActive(false);
	}
}
