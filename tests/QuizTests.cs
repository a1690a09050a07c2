/*
 * Drives the quiz through Program.Load and the same command words a player types, then reads
 * UIController's wired fields, SoundController.Instance, PlayerPrefs and the question bank to
 * check screens, lifelines, prizes and timers.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuizTests : Scene
{
	[Fact]
	public void Start_counts_the_bank_and_shows_the_main_screen ()
	{
		Program.Load ();
		// The count is taken during the first frame, so it already equals the table's row count
		// when Load returns.
		Assert.Equal (db.ExecuteScalar<int> ("select count(*) from Questions"), UIController.TotalQuestions);
		Assert.True (ui.Screens [0].activeSelf);
		Assert.False (ui.Screens [1].activeSelf || ui.ConformationPopup.activeSelf || ui.ResultPopup.activeSelf);
	}

	[Fact]
	public void Play_loads_the_saved_question_and_starts_lights_and_sound ()
	{
		// Saved 5, so Play shows question 5 and saves 6 as the next one.
		PlayerPrefs.SetInt ("LastplayedQuestion", 5);
		Program.Load ();
		// Disabled before Play, so the assertion after it shows that Play re-enables the
		// lifelines.
		ui.LifelineButtons [0].GetComponent<Button> ().interactable = false;
		Do ("Button_Play");
		Assert.True (ui.Screens [1].activeSelf);
		// Child 14 is Rung 1, because Load builds the rungs from 15 down.
		Assert.Equal (ui.scorePanelParent.GetChild (14), ui.selectedQuestion.parent);
		Assert.True (ui.LifelineButtons [0].GetComponent<Button> ().interactable);
		Assert.Equal (db.Find<Questions> (5).Question, ui.tex_Question.text);
		Assert.Equal (6, PlayerPrefs.GetInt ("LastplayedQuestion"));
		var sound = SoundController.Instance;
		Assert.Equal (sound.Clip_Newquestion, sound.audioBg.clip);
		// Light 0 comes on right after Play; by 3 seconds the five 0.1 s steps have ended and
		// light 4 is off again.
		Assert.True (ui.QuestionLights.transform.GetChild (0).gameObject.activeSelf);
		// The new_question clip lasts 3 seconds, and only after it does the loop source hold the
		// waiting clip.
		Do ("wait 3");
		Assert.Equal (sound.clip_LoopWaitingforAnswerwave, sound.audiobgLoop.clip);
		Assert.False (ui.QuestionLights.transform.GetChild (4).gameObject.activeSelf);
	}

	[Fact]
	public void A_confirmed_right_answer_pays_the_rung_and_Next_raises_the_marker ()
	{
		Program.Load ();
		Do ("Button_Play");
		var first = ui.tex_Question.text;
		Answer (true);
		Assert.True (ui.ResultPopup.activeSelf && ui.ButtonResultNext.activeSelf);
		// The first question's prize is 2,000.
		Assert.Equal ("2,000", ui.txt_WonAmount.text);
		Do ("Button_ResultNext");
		Assert.NotEqual (first, ui.tex_Question.text);
		// Next moves the marker up to child 13, Rung 2.
		Assert.Equal (ui.scorePanelParent.GetChild (13), ui.selectedQuestion.parent);
	}

	[Fact]
	public void No_closes_the_confirmation_and_a_wrong_answer_shows_the_right_option ()
	{
		Program.Load ();
		Do ("Button_Play");
		// (Right () + 1) % 4 always picks a wrong option; for example, a right option 3 gives 0.
		Do ("Buttons_Answers " + (Right () + 1) % 4);
		Assert.Contains (Option ((Right () + 1) % 4), ui.txt_ConformationMessage.text);
		Do ("Button_Conform_No");
		Assert.False (ui.ConformationPopup.activeSelf || ui.ResultPopup.activeSelf);
		Answer (false);
		Assert.EndsWith (Option (Right ()), ui.txt_ResultMessage.text);
		Assert.Equal ("0", ui.txt_WonAmount.text);
		Assert.False (ui.ButtonResultNext.activeSelf);
	}

	[Fact]
	public void A_miss_keeps_the_last_safe_prize_and_only_a_win_at_15_pays_the_top ()
	{
		Program.Load ();
		// A miss at 7 keeps 40,000, a miss at 15 keeps 15,00,000, and only a right answer at 15
		// pays 3 Crore; CurrQueNo is set after Play to jump to the rung.
		foreach (var (rung, right, prize) in new [] { (7, false, "40,000"), (15, false, "15,00,000"), (15, true, "3 Crore") }) {
			Do ("Button_Play");
			UIController.CurrQueNo = rung;
			Answer (right);
			Assert.Equal (prize, ui.txt_WonAmount.text);
		}
		Assert.Contains ("won Game", ui.txt_ResultMessage.text);
	}

	[Fact]
	public void Every_question_is_served_before_going_back_to_the_first ()
	{
		var last = db.Table<Questions> ().Count ();
		// Starting one before the last row: Play shows last - 1, Next shows the last question, and
		// the saved number wraps to 1.
		PlayerPrefs.SetInt ("LastplayedQuestion", last - 1);
		Program.Load ();
		Do ("Button_Play");
		Answer (true);
		Do ("Button_ResultNext");
		Assert.Equal (db.Find<Questions> (last).Question, ui.tex_Question.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("LastplayedQuestion"));
	}

	[Fact]
	public void Fifty_fifty_blanks_two_wrong_options_and_is_spent ()
	{
		Program.Load ();
		Do ("Button_Play", "Buttons_5050", "Button_Conform_Yes");
		Assert.NotEmpty (Option (Right ()));
		// Exactly two options are blanked, and the right one is never among them.
		Assert.Equal (2, Enumerable.Range (0, 4).Count (i => Option (i) == ""));
		Assert.False (ui.LifelineButtons [0].GetComponent<Button> ().interactable);
		// Child 0 is the Used cross.
		Assert.True (ui.LifelineButtons [0].transform.GetChild (0).gameObject.activeSelf);
	}

	[Fact]
	public void Audience_poll_gives_the_right_option_the_largest_share ()
	{
		Program.Load ();
		Do ("Button_Play", "Button_Audiencepoll", "Button_Conform_Yes");
		Assert.True (ui.Audiencepollparent.activeSelf);
		// The tallest bar and the largest percent both belong to the right option; TrimEnd drops
		// the % sign before parsing.
		Assert.Equal (ui.Polls.Max (p => p.localScale.y), ui.Polls [Right ()].localScale.y);
		Assert.Equal (ui.PollPercent.Max (p => int.Parse (p.text.TrimEnd ('%'))) + "%", ui.PollPercent [Right ()].text);
		Do ("Button_CloseAudiencepoll");
		Assert.False (ui.Audiencepollparent.activeSelf);
	}

	[Fact]
	public void Phone_a_friend_tells_the_letter_until_the_next_question ()
	{
		Program.Load ();
		Do ("Button_Play", "Button_call", "Button_Conform_Yes");
		var letter = "ABCD" [Right ()].ToString ();
		Assert.True (ui.PhoneFriendparent.activeSelf);
		// After 2 seconds the call shows the letter; 3 seconds later the call panel is closed and
		// the letter stays on FriendSays until the next question.
		Do ("wait 2");
		Assert.Equal (letter, ui.txt_callAnswer.text);
		Do ("wait 3");
		Assert.False (ui.PhoneFriendparent.activeSelf);
		Assert.Equal (letter, ui.phoneoFriendAnswer.GetComponent<Text> ().text);
		Answer (true);
		Do ("Button_ResultNext");
		Assert.False (ui.phoneoFriendAnswer.activeSelf);
		// Answered during the call: the call ends and the next question's letter stays hidden.
		Program.Load ();
		Do ("Button_Play", "Button_call", "Button_Conform_Yes");
		Answer (true);
		Do ("Button_ResultNext", "wait 5");
		Assert.False (ui.PhoneFriendparent.activeSelf || ui.phoneoFriendAnswer.activeSelf);
	}

	[Fact]
	public void Question_swap_loads_another_question_and_is_spent ()
	{
		Program.Load ();
		Do ("Button_Play");
		var first = ui.tex_Question.text;
		Do ("Button_QuestionSwap", "Button_Conform_Yes");
		Assert.NotEqual (first, ui.tex_Question.text);
		Assert.False (ui.LifelineButtons [3].GetComponent<Button> ().interactable);
	}

	[Fact]
	public void Score_panel_closes_after_4_seconds_or_when_the_mouse_is_held ()
	{
		Program.Load ();
		Do ("Button_Play", "Button_OpenScorePanel");
		// Opening the panel moves it to 320; after 4 seconds it is back at 526, and a held mouse
		// closes it in the next frame.
		Assert.Equal (320, ui.panel_Score.localPosition.x);
		Do ("wait 4");
		Assert.Equal (526, ui.panel_Score.localPosition.x);
		Do ("Button_OpenScorePanel", "hold");
		Assert.Equal (526, ui.panel_Score.localPosition.x);
	}

	[Fact]
	public void Leaving_shows_an_ad_and_the_main_screen_with_the_result_loop ()
	{
		Program.Load ();
		Do ("Button_Play", "Button_Home", "Button_Conform_Yes");
		Assert.True (ui.Screens [0].activeSelf);
		// The interstitial comes only after about 4 seconds on the main screen.
		Assert.DoesNotContain ("interstitial", log.ToString ());
		Do ("wait 4");
		Assert.Contains ("interstitial", log.ToString ());
		Assert.Equal (SoundController.Instance.clip_LoopResultpopupwave, SoundController.Instance.audiobgLoop.clip);
		Do ("Button_Play");
		Answer (false);
		Do ("Button_ResultHome");
		Assert.True (ui.Screens [0].activeSelf && !ui.ResultPopup.activeSelf);
	}

	[Fact]
	public void Sound_button_swaps_volume_and_sprite ()
	{
		Program.Load ();
		Do ("Button_Sound");
		// The first press sets volume 0 and the off sprite; the second restores the on sprite.
		Assert.Equal (0, AudioListener.volume);
		Assert.Equal (ui.Spr_Sound [0], ui.Img_Sound.sprite);
		Do ("Button_Sound");
		Assert.Equal (ui.Spr_Sound [1], ui.Img_Sound.sprite);
	}

	[Fact]
	public void Rate_share_and_screen_animation_reach_the_engine ()
	{
		Program.Load ();
		Do ("Button_Rate", "Button_Share", "SetActiveWindow true", "SetActiveWindow false");
		// Rate opens the store link built from the identifier set in Load; Share reads the
		// 720x1280 screen into a texture.
		Assert.Contains ("OpenURL https://play.google.com/store/apps/details?id=com.quiz.kbc.crorepati.game2019", log.ToString ());
		Assert.Contains ("screen read into a 720x1280 texture", log.ToString ());
		Assert.Contains ("blend ScreenOn", log.ToString ());
		Assert.Contains ("blend ScreenOff", log.ToString ());
	}

	[Fact]
	public void Without_a_reward_the_callback_goes_home ()
	{
		Program.Load ();
		Do ("Button_Play");
		Answer (false);
		// No rewarded ad is ever watched, so isRewareded is false and the callback goes home while
		// leaving the Next button active.
		Do ("RewardCallBACK");
		Assert.True (ui.Screens [0].activeSelf && ui.ButtonResultNext.activeSelf);
		Assert.False (ui.ResultPopup.activeSelf);
	}
}
