/*
 * [Serializable] quest records in a QuestList, which ManagerDatabaseXML converts to and from XML
 * with XmlSerializer, using public field names as elements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Quest
{
    public string description;
    public int numberMustComplete;
    public int currentProgess;
    public string stringReward;
    public int numberReward;
    public int typeReward;
    public int skipGems;
    public int typeMission;
}

[Serializable]
public class QuestList
{
    public List<Quest> listQuest = new List<Quest>();
}
