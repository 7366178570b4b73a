/*
 * Turns a chest into a multi-hit object. Each sword hit counts down from the configured hit total
 * and shakes the camera. The final hit swaps to the open sprite, marks the item destroyed, updates
 * stats and the open-chest mission, and calls Drop; earlier hits only play the hit sound. OnEnable
 * resets the counter and the closed sprite, so a re-enabled chest starts over.
 */
using UnityEngine;

public class Chest : Activable
{
    [Header("Programer variables")]
    public ChestValues values;
    public Sprite spriteChestClosed;
    public Sprite spriteChestOpen;

    private int _hitsLeft;
    public EnumAudios audioHit;
    public EnumAudios audioOpen;

    private void Start()
    {
        _hitsLeft = values.hitsToOpen;
    }

    // Al activarse el script
    private void OnEnable()
    {
        isDeath = false;
        _hitsLeft = values.hitsToOpen;
        GetComponent<SpriteRenderer>().sprite = spriteChestClosed;
    }

    /// <summary>
    /// Returns true only on the opening hit; once open, isDeath makes later hits return false
    /// without counting.
    /// </summary>
    public override bool CollidedWithSword(int damage, int directionOfPlayer = 0, bool critical = false)
    {

        if (isDeath)
        {
            return false;
        }

        _hitsLeft--;
        Camera.main.GetComponent<CameraController>().Shake(0.2f, 0.1f);

        if (_hitsLeft == 0)
        {
            isDeath = true;
            GetComponent<SpriteRenderer>().sprite = spriteChestOpen;
            Singleton<AudioPoolManager>.Instance.PlayAudio(audioOpen);
            itemData.destroyed = true;
            SemiSingleton<StatsManager>.Instance.AddChestsOpened();
            Singleton<MissionManager>.Instance.AddToMission(MissionType.OpenChest, MissionInfo.None, 1);
            Drop();
            return true;
        }
        else
        {
            Singleton<AudioPoolManager>.Instance.PlayAudio(audioHit);
            isDeath = false;
            return false;
        }

    }

    public void Drop()
    {
        // Calculamos la cantidad de monedas y bolsas a dropear
        float random = Random.Range(0f, 1f);
        int finalCoins = 0;
        int finalBags = 0;

        // Thresholds are cumulative: with probabilityOne 0.5 and probabilityTwo 0.8, a roll of 0.6
        // fails the first test and gets the second tier, and 0.9 gets the third.
        if (random <= values.probabilityOne)
        {
            finalCoins = values.coinsProbOne;
            finalBags = values.bagsProbOne;
        }
        else if (random <= values.probabilityTwo)
        {
            finalCoins = values.coinsProbTwo;
            finalBags = values.bagsProbTwo;
        }
        else
        {
            finalCoins = values.coinsProbThree;
            finalBags = values.bagsProbThree;
        }

        SemiSingleton<DropCollectablesManager>.Instance.DropGold(finalCoins, finalBags, transform.position);

    }

}
