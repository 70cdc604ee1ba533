/*
 * A [Serializable] record of counters, flags and nine-slot int arrays, the second class
 * Serializer.SaveBinder accepts when reading a save.
 */
using System;

[Serializable]
public class DataSaveCloud
{
    public int currentHeroUsing;
    /// <summary>
    /// Starts at 1 while every other scalar starts at 0; BinaryFormatter skips field initializers
    /// on load, so loaded values come from the file.
    /// </summary>
    public int JapanUnlock = 1;
    public int yourGems;
    public int YourCoins;
    public int YourHearts;
    public int FranceUnlock;
    public int UKUnlock;
    public int RussiaUnlock;
    public int USAUnlock;
    public int RemoveAds;
    public int NewestCharacterUnlock;
    /// <summary>
    /// Nine slots, matching the nine entries ManagerDatabase loads.
    /// </summary>
    public int[] BaseHp = new int[9];
    public int[] BaseHpEnemy = new int[9];
    public int[] BaseMp = new int[9];
    public int[] defeatBoss = new int[9];
    public int[] characterLevel = new int[9];
    public int[] japan = new int[9];
    public int[] france = new int[9];
    public int[] uK = new int[9];
    public int[] russia = new int[9];
    public int[] uSA = new int[9];
    public int[] maxLevel = new int[9];
    public int[] characterUnlock = new int[9];
    public int[] winBoss = new int[9];
}
