public delegate void OnMissionCompleted();

// Called with the mission's index at half and at the whole of its objective
public delegate void OnHalfMissionCompleted(int missionIndex);
