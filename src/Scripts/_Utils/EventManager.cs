/*
 * Relays stat, gold and SP changes. Listeners subscribe to the static events, and other code calls
 * the matching On...Changed method on the singleton to notify them.
 */
using UnityEngine;

public class EventManager : Singleton<EventManager>
{
    public delegate void UpdateStats();
    /// <summary>
    /// Because the events are static, subscriptions belong to the class rather than to the
    /// singleton instance.
    /// </summary>
    public static event UpdateStats UpdateStatsDelegate;

    public delegate void UpdateGold();
    public static event UpdateGold UpdateGoldDelegate;  

    public delegate void UpdateSP();
    public static event UpdateSP UpdateSPDelegate;

    private void Awake()
    {
        base.Awake();
    }

    public void OnStatsChanged()
    {
        // The null check skips the call when nothing is subscribed, which would otherwise throw.
        if(UpdateStatsDelegate != null)
        {
            UpdateStatsDelegate();
        }
    }
    public void OnGoldChanged()
    {
        if (UpdateGoldDelegate != null)
        {
            UpdateGoldDelegate();
        }
    }

    public void OnSPChanged()
    {
        if (UpdateSPDelegate != null)
        {
            UpdateSPDelegate();
        }
    }
}
