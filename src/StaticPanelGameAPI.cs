/*
 * Builds the list of other games for the more-games panel, fetching it from a web service when the
 * stored day differs from today or nothing is saved, and otherwise reusing the copy in
 * PlayerPrefs. Either path fills AppDetails, then calls
 * StaticMoreGameController.instance.DownloadData and shows MoreGameStaticanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class StaticPanelGameAPI : MonoBehaviour
{
    public List<StaticDetails> AppDetails;
    /// <summary>
    /// Set in Awake, so the last instance to wake wins.
    /// </summary>
    public static StaticPanelGameAPI Instance;
    public GameObject MoreGameStaticanel;
    private string[] data;
    bool InternetConnection;
    string url = string.Empty;
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        url = "http://moregames.example/GameDevelopment/MoreGameApi/gameapi.php?game=" + Application.identifier + "&device=android";

        // CheckDate also stores today's day, so a later launch on the same day takes the else
        // branch.
        if (CheckDate())
        {
            StartCoroutine("StartToCallApi");
        }

        else
     {
            if (PlayerPrefs.HasKey("MoreGameListStatic"))
            {
                AppDetails = Prefs.LoadJson<List<StaticDetails>>("MoreGameListStatic");
                StaticMoreGameController.instance.DownloadData();
                MoreGameStaticanel.SetActive(true);
            }
            else
            {
                StartCoroutine("StartToCallApi");
            }
        }
    }

    IEnumerator StartToCallApi()
    {
        WWW www = new WWW(url);
        yield return www;

		// Only a null or empty error counts as success; on failure the panel is hidden and
		// AppDetails is left unchanged.
		if (www.error == string.Empty || www.error == null)
		{
           if(www.isDone)
            {
                Debug.Log("WEB service");
                // Records are split on '#' and each record's fields on '|', so each record needs
                // at least three fields.
                data = www.text.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);

                AppDetails = new List<StaticDetails>();
                // i counts only kept entries, so for records A, self, B the ids are 0 and 1.
                int i = 0;
                foreach (string s in data)
                {
                    string[]  app = s.Split('|');
                    if (!IsSelfAndroid(app[1].Trim()))
                    {
                        AppDetails.Add(new StaticDetails(i, app[0].Trim(),
                            app[1].Trim(), app[2].Trim()));
                        i++;
                    }
                }
                Prefs.SaveJson<List<StaticDetails>>("MoreGameListStatic", AppDetails);

                StaticMoreGameController.instance.DownloadData();
                MoreGameStaticanel.SetActive(true);
            }
		}
		else
		{
			MoreGameStaticanel.SetActive(false);
		}
		www.Dispose();
    }

    bool CheckDate()
    {
        // The default is yesterday's day, so a first run returns true; stored 14 with today 15
        // returns true and stores 15.
        if (PlayerPrefs.GetInt("KidsDate",DateTime.Today.Date.Day-1) != DateTime.Today.Date.Day)
        {
            PlayerPrefs.SetInt("KidsDate", DateTime.Today.Date.Day);
            return true;
        }

        return false;
    }

    private bool IsSelfAndroid(string link)
    {
        // Takes the text after the first '='; a link without '=' throws here.
        string id = link.Split('=')[1];
        if (id == Application.identifier)
        {
            return true;
        }
        return false;
    }

    private bool IsSelfIOS(string link)
    {
        if ("https://itunes.apple.com/us/app/id0000000000" == link)
        {
            return true;
        }
        return false;
    }

}
