// The host's part, as Unity would do it: builds the objects of the game's scene, wires the scripts'
// public fields, runs the frames and takes the player's lines from stdin. After each line it prints,
// as the stand-in renderer, every active Text and Image.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Load runs the scene's first frame, where every live script gets Start; after that, each
	/// input line is one command followed by one frame, and the printed screen comes after it.
	/// </summary>
	public static void Main ()
	{
		Load ();
		// A second frame, so the more-games fetch started in Start is shown.
		Console.Write (Do (""));
		string line;
		// ReadLine gives null once stdin ends, and that ends the program.
		while ((line = Console.ReadLine ()) != null)
			Console.Write (Do (line));
	}

	// Loading the scene replaces the previous one and runs its first frame.
	public static void Load ()
	{
		// Dropping the previous scene's objects and pending coroutines first lets Load be called
		// again, as the tests do, without old scripts answering commands or waking later.
		EngineLoop.Clear ();
		Application.identifier = "com.quiz.kbc.crorepati.game2019";
		var managers = Make ("Managers", null);
		// AddComponent runs each script's Awake at once, before its public fields below are set;
		// only Start, in the frame at the end of Load, sees them wired.
		var sound = managers.AddComponent<SoundController> ();
		sound.audioBg = Make ("AudioBg", managers.transform).AddComponent<AudioSource> ();
		sound.audioSfx = Make ("AudioSfx", managers.transform).AddComponent<AudioSource> ();
		sound.audiobgLoop = Make ("AudioBgLoop", managers.transform).AddComponent<AudioSource> ();
		// Lengths are in seconds of the engine clock and decide how long AudioSource.isPlaying
		// stays true; the 3-second new_question clip is why a test waits 3 seconds before it sees
		// the waiting loop.
		sound.clip_title = Clip ("title", 6);
		sound.Clip_TikButton = Clip ("tik", 0.2f);
		sound.Clip_Button = Clip ("button", 0.3f);
		sound.clip_AnswerChoose = Clip ("answer_choose", 1);
		sound.Clip_Newquestion = Clip ("new_question", 3);
		sound.clip_LoopWaitingforAnswerwave = Clip ("loop_waiting", 8);
		sound.clip_LoopResultpopupwave = Clip ("loop_result", 8);
		managers.AddComponent<GoogleMobileAdsDemoScript> ();
		var fader = Make ("ScreenFader", null);
		var screenAnimation = fader.AddComponent<ScreenAnimation> ();
		screenAnimation.anim = fader.AddComponent<Animation> ();
		screenAnimation.Screenon = "ScreenOn";
		screenAnimation.Screenoff = "ScreenOff";

		var canvas = Make ("Canvas", null).transform;
		var main = Make ("MainScreen", canvas);
		// An inactive screen hides its whole subtree, because an object is live only when it and
		// every parent are active; nothing under it is printed or gets Start until it is shown.
		var play = Make ("PlayScreen", canvas, false);
		main.AddComponent<CPanel> ();
		play.AddComponent<CPanel> ();
		var ui = managers.AddComponent<UIController> ();
		// Index 0 is the main screen and index 1 the play screen; the tests read them by these
		// indices.
		ui.Screens = new [] { main, play };
		ui.lastScreens = new List<UIController.GAMESCREENS> ();
		// Index 0 is the off sprite and index 1 the on sprite, and the button starts on.
		ui.Spr_Sound = new [] { Art ("sound_off"), Art ("sound_on") };
		ui.Img_Sound = Picture ("Button_Sound", main.transform, ui.Spr_Sound [1]);
		// Substring (7) cuts the seven letters of "Button_", so Button_Play is labelled Play.
		foreach (var b in new [] { "Button_Play", "Button_Rate", "Button_Share" })
			Label (b, main.transform, b.Substring (7));

		var api = managers.AddComponent<StaticPanelGameAPI> ();
		// The strip starts hidden; the tests expect a fetch or a saved list to show it and a
		// failed fetch to leave it hidden.
		api.MoreGameStaticanel = Make ("MoreGames", main.transform, false);
		var more = managers.AddComponent<StaticMoreGameController> ();
		more.txt_GameNames = new Text[4];
		more.img_GameIcons = new Image[4];
		for (int i = 0; i < 4; i++) {
			// Only the slot objects are numbered; the command Button_MoreGame takes the entry id
			// as its argument.
			more.txt_GameNames [i] = Label ("Button_MoreGame " + i, api.MoreGameStaticanel.transform);
			more.img_GameIcons [i] = Picture ("Icon", more.txt_GameNames [i].transform, null);
		}

		var p = play.transform;
		ui.PanelQuestionAnswer = Make ("QuestionPanel", p);
		ui.tex_Question = Label ("Question", ui.PanelQuestionAnswer.transform);
		ui.tex_Answers = new GameObject[4];
		for (int i = 0; i < 4; i++)
			ui.tex_Answers [i] = Label ("Buttons_Answers " + i, ui.PanelQuestionAnswer.transform).gameObject;
		ui.QuestionLights = Make ("QuestionLights", p);
		ui.QuestionLights.AddComponent<LightAnimation> ();
		// Five lights, all off; LightAnimation turns its children on one per 0.1 s step, so the
		// chase ends after 0.5 s with all of them off again.
		for (int i = 0; i < 5; i++)
			Picture ("Light", ui.QuestionLights.transform, Art ("light")).gameObject.SetActive (false);
		ui.LifelineButtons = new GameObject[4];
		// The order fixes the indices the tests use: 0 is fifty-fifty and 3 is the question swap.
		var lifelines = new [] { "Buttons_5050", "Button_Audiencepoll", "Button_call", "Button_QuestionSwap" };
		for (int i = 0; i < 4; i++) {
			var l = Picture (lifelines [i], p, Art ("lifeline"));
			l.gameObject.AddComponent<Button> ();
			// The hidden cross is each lifeline's child 0, and a test expects it shown once the
			// lifeline is spent.
			Picture ("Used", l.transform, Art ("cross")).gameObject.SetActive (false);
			ui.LifelineButtons [i] = l.gameObject;
		}
		ui.phoneoFriendAnswer = Label ("FriendSays", p).gameObject;
		ui.phoneoFriendAnswer.SetActive (false);
		Label ("Button_Home", p, "Home");

		ui.Audiencepollparent = Make ("AudiencePoll", p, false);
		ui.Polls = new Transform[4];
		ui.PollPercent = new Text[4];
		for (int i = 0; i < 4; i++) {
			// "ABCD" [i] names the bars Bar A to Bar D.
			ui.Polls [i] = Picture ("Bar " + "ABCD" [i], ui.Audiencepollparent.transform, Art ("poll_bar")).transform;
			ui.PollPercent [i] = Label ("Percent " + "ABCD" [i], ui.Audiencepollparent.transform);
		}
		Label ("Button_CloseAudiencepoll", ui.Audiencepollparent.transform, "Close");
		ui.PhoneFriendparent = Make ("PhoneCall", p, false);
		ui.txt_callAnswer = Label ("Friend", ui.PhoneFriendparent.transform);

		// The cast holds because every GameObject here gets a RectTransform.
		ui.panel_Score = (RectTransform)Picture ("Button_OpenScorePanel", p, Art ("score_panel")).transform;
		// 526 is the closed position; opening the panel moves it to 320, and Render prints the x
		// whenever it is not zero.
		ui.panel_Score.localPosition.x = 526;
		ui.scorePanelParent = Make ("Ladder", ui.panel_Score).transform;
		// Built from 15 down to 1, so child 0 is Rung 15 and child 14 is Rung 1; the marker starts
		// on Rung 1, and child 13 is Rung 2.
		for (int rung = 15; rung >= 1; rung--)
			Make ("Rung " + rung, ui.scorePanelParent);
		ui.selectedQuestion = Picture ("Marker", ui.scorePanelParent.GetChild (14), Art ("marker")).transform;

		// Popups hang from the canvas, not from a screen, so they can show over either screen.
		ui.ConformationPopup = Make ("ConfirmationPopup", canvas, false);
		ui.txt_ConformationMessage = Label ("Message", ui.ConformationPopup.transform);
		Label ("Button_Conform_Yes", ui.ConformationPopup.transform, "Yes");
		Label ("Button_Conform_No", ui.ConformationPopup.transform, "No");
		ui.ResultPopup = Make ("ResultPopup", canvas, false);
		ui.txt_ResultMessage = Label ("Message", ui.ResultPopup.transform);
		ui.txt_WonAmount = Label ("WonAmount", ui.ResultPopup.transform);
		ui.ButtonResultNext = Label ("Button_ResultNext", ui.ResultPopup.transform, "Next").gameObject;
		Label ("Button_ResultHome", ui.ResultPopup.transform, "Home");
		// One frame: Start runs for every script on a live object, then Update and any due
		// coroutines; scripts under hidden objects get Start in the first frame they are live.
		EngineLoop.Frame ();
	}

	// NAME [ARG] calls that public method on the scene component that has it, as a button does;
	// "wait SECONDS" runs the clock; "hold" holds the mouse button down for one frame.
	public static string Do (string line)
	{
		// RemoveEmptyEntries turns an empty or blank line into no words, and such a line only runs
		// a frame.
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		var said = "";
		try {
			if (words.Length == 0) {
			} else if (words [0] == "wait")
				EngineLoop.Run (float.Parse (words [1]));
			else if (words [0] == "hold")
				Input.mouseHeld = true;
			else {
				// Searches every MonoBehaviour of every object, hidden ones included, in creation
				// order, and takes the first public method whose name and parameter count match;
				// "Button_MoreGame 2" finds the one-parameter method on StaticMoreGameController.
				var target = EngineLoop.Objects.SelectMany (o => o.components).OfType<MonoBehaviour> ()
					.Select (c => (c, m: c.GetType ().GetMethods ().FirstOrDefault (m => m.Name == words [0] && m.GetParameters ().Length == words.Length - 1)))
					.FirstOrDefault (t => t.m != null);
				// Each argument is converted to the type of the method's first parameter, so
				// "SetActiveWindow true" passes the bool true.
				if (target.m == null)
					said = "no such command: " + line + "\n";
				else
					target.m.Invoke (target.c, words.Skip (1).Select (a => Convert.ChangeType (a, target.m.GetParameters () [0].ParameterType)).ToArray ());
			}
			// A frame runs after every command, so a wait is followed by one more frame, and a
			// held mouse is seen by exactly this frame.
			EngineLoop.Frame ();
		} catch (Exception e) {
			// A method called by reflection throws TargetInvocationException, so its inner
			// exception carries the script's own message; a command that throws skips the frame.
			said = "error: " + (e.InnerException ?? e).Message + "\n";
		}
		// Cleared even after an error, so a hold never lasts past one line.
		Input.mouseHeld = false;
		return said + Render ();
	}

	public static string Render ()
	{
		var screen = new StringBuilder ("--\n");
		// Only live objects are printed, in creation order, so a hidden screen and everything
		// under it is left out.
		foreach (var o in EngineLoop.Objects.Where (o => o.Live)) {
			foreach (var t in o.components.OfType<Text> ())
				screen.Append (PathOf (o) + ": " + t.text + "\n");
			// An Image with no sprite prints an empty name; a moved object prints as, for example,
			// Canvas/PlayScreen/Button_OpenScorePanel: score_panel at x 526.
			foreach (var i in o.components.OfType<Image> ())
				screen.Append (PathOf (o) + ": " + i.sprite?.name + (o.transform.localPosition.x != 0 ? " at x " + o.transform.localPosition.x : "") + "\n");
		}
		return screen.ToString ();
	}

	static string PathOf (GameObject o)
	{
		// Joins names from the root down, as in Canvas/MainScreen/Button_Play.
		return o.transform.parent == null ? o.name : PathOf (o.transform.parent.gameObject) + "/" + o.name;
	}

	static GameObject Make (string name, Transform parent, bool active = true)
	{
		// The GameObject constructor itself adds the object to EngineLoop.Objects, the list that
		// Render and Do search.
		var o = new GameObject (name);
		o.transform.parent = parent;
		o.SetActive (active);
		return o;
	}

	static Text Label (string name, Transform parent, string text = "")
	{
		var t = Make (name, parent).AddComponent<Text> ();
		t.text = text;
		return t;
	}

	static Image Picture (string name, Transform parent, Sprite sprite)
	{
		var i = Make (name, parent).AddComponent<Image> ();
		i.sprite = sprite;
		return i;
	}

	static Sprite Art (string name)
	{
		return new Sprite { name = name };
	}

	static AudioClip Clip (string name, float length)
	{
		return new AudioClip { name = name, length = length };
	}
}
