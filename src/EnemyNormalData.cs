/*
 * Plain holder of public fields; without [Serializable] and outside SaveBinder's list, it cannot
 * be part of a binary save.
 */
using UnityEngine;

public class EnemyNormalData
{
    public string name;
    public int baseHp;
    public int diceHaveSkill;
    public int skillDamage;
    public string skillName;
    public int coinDrops;
    public int[] restoreHp;
    public int[] restoreMp;
    public int[] increaseHp;
    public int[] increaseMp;
    public int pvpHp;
    public int pvpReroll;
    public int pvpSkillDame1;
    public int pvpSkillDame2;
}
