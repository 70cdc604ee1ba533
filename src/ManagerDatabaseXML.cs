/*
 * Polls every two seconds and opens objGetDailyReward on a new calendar day, toggles notification
 * scheduling on each launch, and clears a stored login flag on BeginScene when Google Play Games
 * is not authenticated. It also converts objects to and from XML held in PlayerPrefs or Resources
 * files, and saves the quest list on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ManagerDatabaseXML : MonoBehaviour
{
    public static ManagerDatabaseXML THIS;
    [SerializeField] public QuestList questList;
    [SerializeField] public NotificationTest notificationTest;
    [SerializeField] public GameObject objGetDailyReward;
    [SerializeField] public GameObject objSpecialOffer;
    public string createPathQuest = "/Data/XML/Quest.xml";
    public string readPathQuest = "Data/XML/Quest";

    void Awake()
    {
        THIS = this;
    }

    private void TimerUpdate()
    {
        DateTime currentDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        // ToString and Convert.ToDateTime both use the current culture, so the stored text reads
        // back only under matching culture settings.
        DateTime lastDate = Convert.ToDateTime(PlayerPrefs.GetString("OpenLastDay"));
        // Compares dates only: 23:50 one day to 00:10 the next gives 1, while 23 hours within one
        // day gives 0.
        int day = (currentDate.Date - lastDate.Date).Days;
        if (day >= 1)
        {
            objGetDailyReward.SetActive(true);
            PlayerPrefs.SetString("OpenLastDay", currentDate.ToString());
            PlayerPrefs.Save();
        }
    }

    void Start()
    {
        StartCoroutine(CheckDailyReward());
        // The Push flag flips on each launch, so launches alternate between scheduling the
        // repeating notification and calling CancerNotification(1).
        if (PlayerPrefs.GetInt("Push") == 1)
        {
            notificationTest.CancerNotification(1);
            PlayerPrefs.SetInt("Push", 0);
            PlayerPrefs.Save();
        }
        else
        {
            notificationTest.PushNotificationLoop();
            PlayerPrefs.SetInt("Push", 1);
            PlayerPrefs.Save();
        }
    }

    private void Update()
    {
        if (SceneManager.GetActiveScene().name.Equals("BeginScene") && !GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            if (PlayerPrefs.GetInt("Login") == 1)
            {
                PlayerPrefs.SetInt("Login", 0);
                PlayerPrefs.Save();
            }
        }
    }

    IEnumerator CheckDailyReward()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            if (PlayerPrefs.GetInt("Tutorial") == 1)
            {
                if (GameManager.THIS == null)
                {
                    TimerUpdate();
                }
                else
                {
                    // With a GameManager present, the check runs only in its Prepare state.
                    if (GameManager.THIS._gameState == GameState.Prepare)
                    {
                        TimerUpdate();
                    }
                }
            }
        }
    }

    public void CreateData<T>(string stPath, T dt)
    {
        XmlSerializer xml = new XmlSerializer(typeof(T));
        // With createPathQuest this writes Application.dataPath + "/Resources/Data/XML/Quest.xml",
        // the file readPathQuest loads without its extension.
        FileStream fs = new FileStream(Application.dataPath + "/Resources" + stPath, FileMode.Create);
        xml.Serialize(fs, dt);
        fs.Close();
    }

    private string SetData<T>(T dt)
    {
        XmlSerializer xml = new XmlSerializer(typeof(T));
        StringWriter sw = new StringWriter();
        xml.Serialize(sw, dt);
        return sw.ToString();
    }

    public void SaveData<T>(T dt, string nameData)
    {
        PlayerPrefs.SetString("" + nameData, this.SetData<T>(dt));
        PlayerPrefs.Save();
    }

    public T LoadData<T>(string stPath, string nameData)
    {
        // Nothing here sets FirstPlay, so while it is 0 each call reseeds the key from the shipped
        // asset, replacing any saved XML.
        if (PlayerPrefs.GetInt("FirstPlay") == 0)
        {
            TextAsset hgj = Resources.Load<TextAsset>(stPath);
            if (hgj == null)
            {
                hgj = Resources.Load<TextAsset>(stPath);
            }
            PlayerPrefs.SetString("" + nameData, hgj.text);
            PlayerPrefs.Save();
        }
        XmlSerializer xml = new XmlSerializer(typeof(T));
        StringReader sr = new StringReader(PlayerPrefs.GetString("" + nameData));
        T dt = (T)xml.Deserialize(sr);
        sr.Close();
        return dt;
    }

    private void OnApplicationQuit()
    {
        // Requires TopBgMenuController.THIS at quit; the "Quest" key pairs with
        // LoadData<QuestList> given the same name.
        this.SaveData<QuestList>(TopBgMenuController.THIS.questList, "Quest");
    }

}
