using System;

// The run in progress, kept in SaveData to resume it
[Serializable]
public class RunData
{
    public int Gold;
    public int Life;
    public int Mana;
    public int Level;
    public int Stage;
    public Power[] Powers;
    public RunStats Stats;
}
