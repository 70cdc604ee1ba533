/*
 * A [Serializable] record of ints, int lists and int maps that Serializer.SaveBinder accepts on
 * load.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Any new field must use a type SaveBinder allows, or loading it throws.
/// </summary>
[Serializable]
public class DataGameContinues
{
    public int currentIndexMap;
    public int currentRegionMapMax;
    public List<int> numberMapComplete;
    public int currentHp;
    public int currentMp;
    public int baseHp;
    public int baseMp;
    public int _monsterMap;
    public Dictionary<int, int> dictContainMonsterRandom;
    public Dictionary<int, int> caculatorDameOfEnemy;
    public List<int> listCategoryRestore;
    public List<int> listRestoreUsed;
    public int numberHeart;
}
