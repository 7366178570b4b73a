using System;
using UnityEngine;

// The run in progress, kept in SaveData to resume it
[Serializable]
public class RunData
{
    public int Gold;
    public int Life;
    public int Mana;
    public int Level;
    public int Stage;
    public PowerType[] PowerTypes = new PowerType[0];
    public RunStats Stats;

    // A power asset is saved by its type (an asset reference does not outlast the game), and found again among the power assets
    public Power[] Powers
    {
        get { return Array.ConvertAll(PowerTypes, type => Array.Find(Resources.LoadAll<Power>("GameData/Powers"), power => power.type == type)); }
        set { PowerTypes = Array.ConvertAll(value, power => power.type); }
    }
}
