/*
 * Shows the boss gold and gem rewards. After timeToActivate seconds, any touch hides this panel
 * and opens the run stats.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class VictoryUI : MonoBehaviour
{
    public TextMeshProUGUI txtGold;
    public TextMeshProUGUI txtGems;

    private bool _isActive = false;
    public float timeToActivate = 1f;

	private void Start()
	{
		txtGold.text = SemiSingleton<GamePlayManager>.Instance.goldForKillBoss + " <sprite=0>";
		txtGems.text = SemiSingleton<GamePlayManager>.Instance.gemsForKillBoss + " <sprite=1>";
		
		StartCoroutine(WaitToActivate());
	}

	private void Update()
	{
		if(_isActive)
		{
			// Touches before activation are ignored, so an early tap cannot skip the rewards.
			if (Input.touchCount > 0)
			{
				gameObject.SetActive(false);
                SemiSingleton<InGameUI>.Instance.OpenRunStats();
			}
		}
	}

	private IEnumerator WaitToActivate()
	{
		yield return new WaitForSeconds(timeToActivate);
		_isActive = true;
	}
}
