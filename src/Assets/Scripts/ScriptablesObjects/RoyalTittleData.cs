/*
 * Maps a player level to a title index, with title strings and colors stored as parallel arrays.
 */
using UnityEngine;


public class RoyalTittleData : ScriptableObject
{
    public string[] tittle;
    public Color[] color;

    /// <summary>
    /// Walks fixed level bands from 0 to 36. The bands are 5 wide up to level 9, 10 wide up to 99,
    /// 15 wide up to 159, and 20 wide up to 199. The band from 200 to 239 is 40 wide, and the bands
    /// are 20 wide again up to 599. Any level of 600 or more gives 36. For example, 125 falls in
    /// 115 to 129 and gives 12. Levels below 1 match no band and keep the default 0. A caller that
    /// indexes tittle or color with the result needs at least 37 entries in each.
    /// </summary>
    public int GetIndexFromLvl(int lvl)
    {
        int index = 0;
        if (lvl >= 1 && lvl <= 4)
            index = 0;
        else if (lvl >= 5 && lvl <= 9)
            index = 1;
        else if (lvl >= 10 && lvl <= 19)
            index = 2;
        else if (lvl >= 20 && lvl <= 29)
            index = 3;
        else if (lvl >= 30 && lvl <= 39)
            index = 4;
        else if (lvl >= 40 && lvl <= 49)
            index = 5;
        else if (lvl >= 50 && lvl <= 59)
            index = 6;
        else if (lvl >= 60 && lvl <= 69)
            index = 7;
        else if (lvl >= 70 && lvl <= 79)
            index = 8;
        else if (lvl >= 80 && lvl <= 89)
            index = 9;
        else if (lvl >= 90 && lvl <= 99)
            index = 10;
        else if (lvl >= 100 && lvl <= 114)
            index = 11;
        else if (lvl >= 115 && lvl <= 129)
            index = 12;
        else if (lvl >= 130 && lvl <= 144)
            index = 13;
        else if (lvl >= 145 && lvl <= 159)
            index = 14;
        else if (lvl >= 160 && lvl <= 179)
            index = 15;
        else if (lvl >= 180 && lvl <= 199)
            index = 16;
        else if (lvl >= 200 && lvl <= 239)
            index = 17;
        else if (lvl >= 240 && lvl <= 259)
            index = 18;
        else if (lvl >= 260 && lvl <= 279)
            index = 19;
        else if (lvl >= 280 && lvl <= 299)
            index = 20;
        else if (lvl >= 300 && lvl <= 319)
            index = 21;
        else if (lvl >= 320 && lvl <= 339)
            index = 22;
        else if (lvl >= 340 && lvl <= 359)
            index = 23;
        else if (lvl >= 360 && lvl <= 379)
            index = 24;
        else if (lvl >= 380 && lvl <= 399)
            index = 25;
        else if (lvl >= 400 && lvl <= 419)
            index = 26;
        else if (lvl >= 420 && lvl <= 439)
            index = 27;
        else if (lvl >= 440 && lvl <= 459)
            index = 28;
        else if (lvl >= 460 && lvl <= 479)
            index = 29;
        else if (lvl >= 480 && lvl <= 499)
            index = 30;
        else if (lvl >= 500 && lvl <= 519)
            index = 31;
        else if (lvl >= 520 && lvl <= 539)
            index = 32;
        else if (lvl >= 540 && lvl <= 559)
            index = 33;
        else if (lvl >= 560 && lvl <= 579)
            index = 34;
        else if (lvl >= 580 && lvl <= 599)
            index = 35;        
        else if (lvl >= 600)
            index = 36;

        return index;
    }
}
