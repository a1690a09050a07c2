using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using SQLite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test plays the example's scene by typed lines, with PlayerPrefs of its own and the console
// (Debug.Log, OpenURL) caught in log. The more-games server is down unless a test starts it.
public abstract class Scene
{
	protected readonly StringWriter log = new StringWriter ();
	protected static readonly SQLiteConnection db = new SQLiteConnection (Path.Combine (Application.streamingAssetsPath, "KBCDB.s3db"));

	protected Scene ()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		HttpClient.DefaultProxy = new WebProxy ("http://127.0.0.1:9");
		AudioListener.volume = 1;
		Console.SetOut (log);
	}

	protected static UIController ui { get { return UIController.Instance; } }

	protected static string Do (params string [] lines)
	{
		return string.Join ("", lines.Select (Program.Do));
	}

	protected static string Option (int i)
	{
		return ui.tex_Answers [i].GetComponent<Text> ().text;
	}

	// The shown question's right option, 0 to 3, read from the bank.
	protected static int Right ()
	{
		return db.Table<Questions> ().First (q => q.Question == ui.tex_Question.text).Answer - 1;
	}

	protected static void Answer (bool right)
	{
		Do ("Buttons_Answers " + (right ? Right () : (Right () + 1) % 4), "Button_Conform_Yes");
	}
}
