using UnityEngine;

/// <summary>
/// Data asset for one mission, holding its goal count, description, image and the amount and
/// currency of its reward.
/// </summary>
public class MissionObject : ScriptableObject
{
    public string missionId;
	public MissionType type;
	public MissionInfo info;

	public int objective;
	public string description;
	public RewardType rewardType;
	public int reward;
	public Sprite image;
}
