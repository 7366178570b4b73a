/*
 * Keeps three active missions and their progress. They are restored from save data through the
 * pool, or three new random ones are drawn when the saved entries are missing, not exactly three,
 * or name an id the pool lacks. Progress comes in through AddToMission, which fires the completion
 * listeners and the single half-way callback when a threshold is crossed. mission and missionData
 * are parallel arrays indexed 0 to 2. Awake must create the slot array before Start loads into it,
 * and Start also reloads after every save load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Progress record for one mission slot. It is serializable so the three slots can be stored in
/// save data.
/// </summary>
[Serializable]
public class MissionSaveData
{
	public string missionID;
	public int currentValue;
	public bool reward;
}

public class MissionManager : Singleton<MissionManager>
{
	public MissionPool missionPool;
	/// <summary>
	/// Three slots created in Awake. Slot i pairs with missionData[i].
	/// </summary>
	public MissionObject[] mission;
	public MissionSaveData[] missionData;

    private List<OnMissionCompleted> onMissionCompletedCallbacks;
    /// <summary>
    /// Only one half-way listener is held at a time.
    /// </summary>
    private OnHalfMissionCompleted onHalfMissionCallback;

    /// <summary>
    /// Hides the base Awake but calls it first, then allocates the slot array and listener list
    /// before Start runs.
    /// </summary>
    public new void Awake()
	{
		base.Awake();
		mission = new MissionObject[3];
        onMissionCompletedCallbacks = new List<OnMissionCompleted>();
	}

	public void Start()
	{
		LoadCurrentMissions();
		SaveManager.Instance.AddOnLoadListener(LoadCurrentMissions);
	}

	public void LoadCurrentMissions()
	{
        MissionSaveData[] missionSave = SaveManager.Instance.saveData.missionData;
        // Anything but exactly three saved entries redraws all missions.
        if (missionSave != null && missionSave.Length == 3) {
            for (int i = 0; i < 3; i++)
            {
                // An empty or unknown id abandons the load and redraws all three. The return skips
                // the later assignment because RefreshMissions already set missionData.
                if (!missionSave[i].missionID.Equals(string.Empty))
                {
                    mission[i] = missionPool.GetMission(missionSave[i].missionID);
                    if(mission[i] == null)
                    {
                        RefreshMissions();
                        return;
                    }
                }
                else
                {
                    RefreshMissions();
                    return;
                }
            }
        }
        else
        {
            RefreshMissions();
        }

        // Holds a reference to the save data's array, so increments in AddToMission change save
        // data without copying.
        missionData = SaveManager.Instance.saveData.missionData;
    }

    public void RefreshMissions()
    {
        // With fewer than three missions in the pool, the indexes are all zero, so every slot gets
        // the first mission.
        int[] missionIndexes = missionPool.Get3RandomMissions();

        for (int i = 0; i < 3; i++)
        {
            mission[i] = missionPool.missions[missionIndexes[i]];
        }

        missionData = new MissionSaveData[3];
        for (int i = 0; i < missionData.Length; i++)
        {
            missionData[i] = new MissionSaveData();
            missionData[i].missionID = mission[i].missionId;
        }

        // Replaces the saved progress with fresh zeroed records and writes it locally.
        SaveManager.Instance.saveData.missionData = missionData;
        SaveManager.Instance.SaveLocal();
    }

    public bool GetMissionCompleted(int missionNumber)
    {
        // A mission counts as complete once progress reaches or passes its objective.
        if (missionData[missionNumber].currentValue >= mission[missionNumber].objective)
            return true;

        return false;
    }

    public void AddToMission(MissionType type, MissionInfo info, int value = 1)
    {
        for (int i = 0; i < 3; i++)
        {
            // Every slot matching both type and info advances, so duplicate slots progress
            // together.
            if(mission[i].type == type && mission[i].info == info)
            {
                missionData[i].currentValue += value;

                float current = missionData[i].currentValue;
                float objective = mission[i].objective;
                
                // Fires only on the step that crosses a threshold: the old value (current - value)
                // is below it and the new one is at or above it. For objective 10, going from 8 to
                // 11 completes the mission, and the half-way callback still runs. For objective 5
                // the half mark is 2.5, so the step from 2 to 3 triggers it.
                if (current - value < objective && current >= objective) {
                    OnMissionCompleted();
                    if(onHalfMissionCallback != null)
                        onHalfMissionCallback(i);
                } else if(current - value < objective/2 && current >= objective/2) {
                    if (onHalfMissionCallback != null)
                        onHalfMissionCallback(i);
                }
            }
        }
    }

    private void OnMissionCompleted()
    {
        // Listeners run in registration order.
        for (int i = 0; i < onMissionCompletedCallbacks.Count; i++)
        {
            onMissionCompletedCallbacks[i]();
        }
    }

    public void AddOnMissionCompletedCallback(OnMissionCompleted function)
    {
        onMissionCompletedCallbacks.Add(function);
    }

    public void RemoveOnMissionCompletedCallback(OnMissionCompleted function)
    {
        // Removes only the first matching delegate.
        onMissionCompletedCallbacks.Remove(function);
    }

    public void AddOnHalfMissionCompletedCallback(OnHalfMissionCompleted function)
    {
        // Replaces any earlier listener.
        onHalfMissionCallback = function;
    }

    public void RemoveOnHalfMissionCompletedCallback()
    {
        onHalfMissionCallback = null;
    }
}
