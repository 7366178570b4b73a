/*
 * Holds the full mission list. It picks three distinct random indexes into it and finds missions
 * by id.
 */
using UnityEngine;

public class MissionPool : ScriptableObject
{
	public MissionObject[] missions;

    public int[] Get3RandomMissions()
    {
        int[] ids = new int[3];
        // With three or more missions, each pick is redrawn until it differs from earlier picks.
        // With fewer, the array stays all zeros.
        if(missions.Length > 2)
        {
            // The integer Random.Range excludes its upper bound, giving 0 to Length-1.
            int index = Random.Range(0, missions.Length);
            ids[0] = index;

            do
            {
                index = Random.Range(0, missions.Length);
                if (index != ids[0])
                    ids[1] = index;

            } while (index == ids[0]);

            do {
                index = Random.Range(0, missions.Length);

                if (index != ids[0] && index != ids[1])
                    ids[2] = index;

            } while (index == ids[0] || index == ids[1]);
        }

        return ids;
    }

    public int GetRandomMission()
    {
        return -1;
    }

    public MissionObject GetMission(string missionID)
    {
        for (int i = 0; i < missions.Length; i++)
        {
            // The first matching id wins. Null means no match, which LoadCurrentMissions answers
            // with a redraw.
            if (missionID.Equals(missions[i].missionId))
                return missions[i];
        }

        return null;
    }
}
