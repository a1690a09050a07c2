/*
 * Runs a fifteen-question quiz on Unity UI. It switches between a main and a play screen, reads
 * questions by id from a database, and answers each choice through confirmation and result popups.
 * Each action that needs a yes/no first calls ShowConformationMessage, which stores that action in
 * TheMethod. Button_Conform_Yes then calls it again while TheMethod is non-null, so the second
 * pass skips the prompt and does the work, and the popup close clears TheMethod.
 * CurrentDBQuestionNo walks through the database rows and is kept in PlayerPrefs, while CurrQueNo
 * counts the player's progress from 1 to 15 and chooses the prize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it refers to the most recently started controller.
	/// </summary>
	public static UIController Instance;

	private EventSystem eventsystem;

	/// <summary>
	/// The action waiting for confirmation. Null means no prompt is pending, and every guarded
	/// button uses that to decide whether to ask or to act.
	/// </summary>
	public System.Action TheMethod {
		get;
		set;
	}

	[Header ("Main-Screen")]
	[Space (20)]
	public GameObject [] Screens;

	/// <summary>
	/// Each value is cast to int to index Screens, so the enum order must match the array order.
	/// </summary>
	public enum GAMESCREENS
	{
		MAINSCREEN,
		PLAYSCREEN
	}

	public GAMESCREENS CurrentScreen;
	/// <summary>
	/// Most recent screen first, holding at most five entries.
	/// </summary>
	public List<GAMESCREENS> lastScreens;
	public static int TotalQuestions;
	private DataService ds;
	public Image Img_Sound;
	public Sprite [] Spr_Sound;

	/// <summary>
	/// Hides every panel through CPanel, then shows the one at the enum's index. With five entries
	/// in the history, the oldest at index 4 is dropped before the insert at 0, so the count stays
	/// at five.
	/// </summary>
	public void ChangeScreen (GAMESCREENS screenid)
	{

		int screenno = (int)screenid;
		foreach (var obj in Screens)
			obj.GetComponent<CPanel> ().SetActive (false);


		CurrentScreen = screenid;
		Screens [screenno].GetComponent<CPanel> ().SetActive (true);

		if (lastScreens.Count >= 5)
			lastScreens.RemoveAt (lastScreens.Count - 1);
		lastScreens.Insert (0, CurrentScreen);
	}



	void Start ()
	{
		
		Instance = this;
		eventsystem = EventSystem.current;
		ds = new DataService ("KBCDB.s3db");
		// With 100 rows TotalQuestions is 100, and LoadNextQuestion goes back to id 1 once the
		// counter passes 100, so ids 1 to 100 are served.
		TotalQuestions = ds.TotalQuestionsCount ();
		Debug.Log ("Total Questions Found" + TotalQuestions);
	}

	/// <summary>
	/// Progress restarts at question 1, but the database position resumes from PlayerPrefs,
	/// defaulting to row 1 on a first run.
	/// </summary>
	public void Button_Play ()
	{
		CurrQueNo = 1;
		SetQuestioninScorepanel (CurrQueNo);
		Reset_LifelineButtons ();
		ChangeScreen (GAMESCREENS.PLAYSCREEN);
		CurrentDBQuestionNo = PlayerPrefs.GetInt ("LastplayedQuestion", 1); //returns last played question
		LoadNextQuestion ();
		SoundController.Instance.play_ButtonClick ();
	}

	public void Button_Share ()
	{
		SoundController.Instance.play_ButtonClick ();
		StartCoroutine (PostScreenshot ());
	}

	/// <summary>
	/// Waiting for the end of the frame lets ReadPixels copy the finished frame rather than a
	/// partly drawn one.
	/// </summary>
	System.Collections.IEnumerator PostScreenshot ()
	{
		yield return new WaitForEndOfFrame ();
		var width = Screen.width;
		var height = Screen.height;
		var tex = new Texture2D (width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		tex.Apply ();

		Destroy (tex);
    
	}


	public void Button_Sound ()
	{
		SoundController.Instance.play_ButtonClick ();
		// Flips the volume between 0 and 1: |1 - 1| = 0 and |1 - 0| = 1. The cast then picks
		// sprite 0 for muted and 1 for sound on, so the volume must be exactly 0 or 1 here.
		AudioListener.volume = Mathf.Abs (1 - AudioListener.volume);
		Img_Sound.sprite = Spr_Sound [(int)AudioListener.volume];
	}

	public void Button_Rate ()
	{
		SoundController.Instance.play_ButtonClick ();
        
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.quiz.kbc.crorepati.game2019");
	}


	//PlayScreen

	[Header ("PLAY-SCREEN")]
	[Space (20)]
	public Text tex_Question;
	public GameObject [] tex_Answers;
	public static int CurrentDBQuestionNo;
	Questions CurrentQuestion;
	public GameObject PanelQuestionAnswer;
	public GameObject QuestionLights;

	/// <summary>
	/// Replays the scale and punch animation, fetches the row for CurrentDBQuestionNo, fills the
	/// four options and types the question over one second. It then advances the stored id and
	/// clears any phone-a-friend leftovers.
	/// </summary>
	public void LoadNextQuestion ()
	{
		SoundController.Instance.play_NewQuestion ();
		PanelQuestionAnswer.transform.localScale = new Vector3 (1.7f, 1.7f, 1.7f);
		PanelQuestionAnswer.transform.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutQuad);
		PanelQuestionAnswer.transform.DOPunchRotation (Vector3.one, 0.5f, 10, 1);
		QuestionLights.GetComponent<LightAnimation> ().AnimateQuestionLight ();
		var DueQuestion = ds.GetQuestionbyId (CurrentDBQuestionNo);
		// The log line reads CurrentQuestion.Answer, so the id must exist in the table.
		CurrentQuestion = DueQuestion.FirstOrDefault ();
		Debug.Log ("QueInDB=" + CurrentDBQuestionNo + "||QueInGame=" + CurrQueNo + " || Answer=" + CurrentQuestion.Answer);
    
		// With one row per id this body runs once. Clearing the text first matters because
		// SetRelative appends to the current text.
		foreach (var que in DueQuestion) {
			tex_Answers [0].GetComponent<Text> ().text = que.Opt1;
			tex_Answers [1].GetComponent<Text> ().text = que.Opt2;
			tex_Answers [2].GetComponent<Text> ().text = que.Opt3;
			tex_Answers [3].GetComponent<Text> ().text = que.Opt4;
			tex_Question.text = string.Empty;
			tex_Question.DOText (que.Question, 1)
				.SetRelative ().SetEase (Ease.Linear).SetAutoKill (false);
		}
		// After the increment, the saved value is the next row to show, so a later session starts
		// after this question.
		CurrentDBQuestionNo++;
		if (CurrentDBQuestionNo > TotalQuestions) {
			Debug.Log ("Questions End");
			CurrentDBQuestionNo = 1; //reset the questions
		}
		PlayerPrefs.SetInt ("LastplayedQuestion", CurrentDBQuestionNo);
      
		if (phoneoFriendAnswer.activeSelf)
			phoneoFriendAnswer.SetActive (false);
		// A call still running belongs to the question before, so it ends with it.
		StopCoroutine ("HidephoneoFriend");
		PhoneFriendparent.SetActive (false);
        
	}

	public void ShowInterstitialAds ()     
	{
		GoogleMobileAdsDemoScript.instance.ShowInterstitial ();
	}

	/// <summary>
	/// The first call only opens the prompt. The confirmed call shows an ad after half a second and
	/// returns to the main screen.
	/// </summary>
	public void Button_Home ()
	{

		if (TheMethod == null) {
			ShowConformationMessage (true, Button_Home, "Are you sure you want to leave the game ?");
			return;
		} 
      
		Invoke ("ShowInterstitialAds", 0.5f);
		SoundController.Instance.play_KBCtitle ();
		SoundController.Instance.Play_GeneralBg ();
		ChangeScreen (GAMESCREENS.MAINSCREEN);
	}

	int savedclickedanswer;

	/// <summary>
	/// System.Action cannot carry the clicked index, so it is parked in savedclickedanswer and
	/// replayed by this overload.
	/// </summary>
	void Buttons_Answers ()
	{
		Buttons_Answers (savedclickedanswer);
	}

	public void Buttons_Answers (int clickedAnswer)
	{  
		if (TheMethod == null) {
			savedclickedanswer = clickedAnswer;
			ShowConformationMessage (true, Buttons_Answers, "Are you sure \"" + tex_Answers [clickedAnswer].GetComponent<Text> ().text + "\" is Correct Answer?");
			return;
		}

		// Answer is 1-based and buttons are 0-based: clicking button 2 matches Answer 3.
		if (clickedAnswer + 1 == CurrentQuestion.Answer) {
			Debug.Log ("Correct Answer");

			// At question 15 the popup has no Next button, because a correct answer ends the game
			// as a win.
			if (CurrQueNo != 15)
				ShowResultPopup (true, true, tex_Answers [clickedAnswer].GetComponent<Text> ().text + "\n is Correct Answer.");
			else
				ShowResultPopup (true, false, tex_Answers [clickedAnswer].GetComponent<Text> ().text + "\n is Correct Answer. \nCongratulation you won Game.");
          
		} else {
			ShowResultPopup (true, false, "ooops! It was wrong answer. \n Correct answer is : " + tex_Answers [CurrentQuestion.Answer - 1].GetComponent<Text> ().text);
			Debug.Log ("Wrong Answer");
		}
	}


	/// <summary>
	/// Prize per CurrQueNo. Keys 5 and 10 also serve as the kept amounts in ShowResultPopup.
	/// </summary>
	readonly Dictionary<int, string> rs_pricelist = new Dictionary<int, string> {
		{ 1, "2,000" }, { 2, "5,000" }, { 3, "10,000" }, { 4, "20,000" }, { 5, "40,000" }, // 5th question at signpost 40,000
		{ 6, "80,000" }, { 7, "1,60,000" }, { 8, "3,20,000" }, { 9, "6,40,000" }, { 10, "15,00,000" }, // 10th question at signpost 15,00,000
		{ 11, "25,00,000" }, { 12, "50,00,000" }, { 13, "1,00,00,000" }, { 14, "2,00,00,000" }, { 15, "3 Crore" }
	};

	[Header ("LIFE-LINE")]
	[Space (20)]
	public GameObject [] LifelineButtons;

	/// <summary>
	/// Blanks the text of two wrong options. The button is disabled and its child marker shown, so
	/// it cannot be used again until Reset_LifelineButtons.
	/// </summary>
	public void Buttons_5050 ()
	{
		if (TheMethod == null) {
			ShowConformationMessage (true, Buttons_5050, "Are you sure you want to use your life-line 50:50 ?");
			return;
		} 
		LifelineButtons [0].GetComponent<Button> ().interactable = false;
		LifelineButtons [0].transform.GetChild (0).gameObject.SetActive (true);

		int CorrectAnswer = CurrentQuestion.Answer - 1;
		var Que_Count_deleted = 0;
		List<int> already_selected_answers = new List<int> ();
		// Draws until two distinct wrong indices are blanked. For example, with the correct index
		// 1: a draw of 1 is skipped, 3 is blanked, a second 3 is ignored, 0 is blanked, and the
		// loop ends. Three wrong indices always exist, so it terminates.
		while (Que_Count_deleted < 2) {
			var random = UnityEngine.Random.Range (0, 4);
			if (random == CorrectAnswer)
				continue;
			if (!already_selected_answers.Contains (random)) {
				already_selected_answers.Add (random);
				tex_Answers [random].GetComponent<Text> ().text = string.Empty;
				Que_Count_deleted += 1;
			}
		}
	}

	/// <summary>
	/// The correct option always gets the largest share from PollDistribution, in pol[0]. The other
	/// three shares go to the wrong options in index order.
	/// </summary>
	public void Button_Audiencepoll ()
	{
		if (TheMethod == null) {
			ShowConformationMessage (true, Button_Audiencepoll, "Are you sure you want to use your life-line AudiencePoll ?");
			return;
		} 

		LifelineButtons [1].GetComponent<Button> ().interactable = false;
		LifelineButtons [1].transform.GetChild (0).gameObject.SetActive (true);

		Audiencepollparent.SetActive (true);

		var CorrectAnswer = CurrentQuestion.Answer - 1;
		var pol = PollDistribution ();

		Polls [CorrectAnswer].localScale = new Vector3 (1, pol [0], 1); //for correct answer pole
		PollPercent [CorrectAnswer].text = Mathf.RoundToInt (pol [0] * 100f).ToString () + "%";
		var p_count = 1;
		// p_count walks 1 to 3, handing out the remaining shares only to the indices that are not
		// correct.
		for (int r = 0; r <= 3; r++) {
			if (r != CorrectAnswer) {
				Polls [r].localScale = new Vector3 (1, pol [p_count], 1);
				PollPercent [r].text = Mathf.RoundToInt (pol [p_count] * 100f).ToString () + "%";
				p_count += 1;
			}
		}
	}

	public GameObject Audiencepollparent;

	public Transform[] Polls;
	public Text [] PollPercent;

	public void Button_CloseAudiencepoll ()
	{
		Audiencepollparent.SetActive (false);
	}

	public GameObject PhoneFriendparent;
	public Text txt_callAnswer;
	/// <summary>
	/// Opens the call panel with empty text. The coroutine fills it in later.
	/// </summary>
	public void Button_call ()
	{
		if (TheMethod == null) {
			ShowConformationMessage (true, Button_call, "Are you sure you want to use your life-line Phone-O-Friend ?");
			return;
		} 

		LifelineButtons [2].GetComponent<Button> ().interactable = false;
		LifelineButtons [2].transform.GetChild (0).gameObject.SetActive (true);


		txt_callAnswer.text = string.Empty;
		PhoneFriendparent.SetActive (true);
		// Started by name so that StopCoroutine("HidephoneoFriend") in LoadNextQuestion can stop
		// it.
		StartCoroutine ("HidephoneoFriend");
	}

	public GameObject phoneoFriendAnswer;

	System.Collections.IEnumerator HidephoneoFriend ()
	{
		// The letter appears in the call after 2 s; after 3 more seconds the call closes and the
		// letter stays on screen until LoadNextQuestion hides it, or stops the call first.
		yield return new WaitForSeconds (2);
		txt_callAnswer.text = getAnswerinABC;
		yield return new WaitForSeconds (3);
		PhoneFriendparent.SetActive (false);
		phoneoFriendAnswer.SetActive (true);
		phoneoFriendAnswer.GetComponent<Text> ().text = getAnswerinABC;
	}

	/// <summary>
	/// Loads a fresh question without advancing CurrQueNo, so the prize level stays the same.
	/// </summary>
	public void Button_QuestionSwap ()
	{
		if (TheMethod == null) {
			ShowConformationMessage (true, Button_QuestionSwap, "Are you sure you want to use your life-line QuestionReplace ?");
			return;
		} 

		LifelineButtons [3].GetComponent<Button> ().interactable = false;
		LifelineButtons [3].transform.GetChild (0).gameObject.SetActive (true);
		LoadNextQuestion ();
	}

	void Reset_LifelineButtons ()
	{
		foreach (var l in LifelineButtons) {
			l.GetComponent<Button> ().interactable = true;
			l.transform.GetChild (0).gameObject.SetActive (false);
		}
	}

	//TheScorepanelControlle
	[Header ("SCORE-PANEL")]
	[Space (20)]
	public RectTransform panel_Score;
	bool isscorepanelopen;
	public static int CurrQueNo;
	public Transform scorePanelParent;     //for showing the question selected
	public Transform selectedQuestion;
	public void Button_OpenScorePanel ()
	{
		SoundController.Instance.play_ButtonClick ();
		OpenCloseScorePanel (!isscorepanelopen);
	}

	/// <summary>
	/// The panel slides to x 320 when open and 526 when closed. Each opening restarts the
	/// four-second auto-close coroutine.
	/// </summary>
	void OpenCloseScorePanel (bool status)
	{
		if (status) {
			isscorepanelopen = true;
			panel_Score.DOLocalMoveX (320, 0.3f, true).SetEase (Ease.OutQuad);
			StopCoroutine ("closeScorePanel");
			StartCoroutine ("closeScorePanel");
		} else {
			StopCoroutine ("closeScorePanel");
			SoundController.Instance.play_ButtonClick ();
			isscorepanelopen = false;
			panel_Score.DOLocalMoveX (526, 0.3f, true).SetEase (Ease.InQuad);
		}
	}

	/// <summary>
	/// Checks the flag only at the start. A manual close stops this coroutine by name before it
	/// fires.
	/// </summary>
	System.Collections.IEnumerator closeScorePanel ()
	{
		if (isscorepanelopen) {
			yield return new WaitForSeconds (4);
			OpenCloseScorePanel (false);
		}
	}

	/// <summary>
	/// Children are counted from the top with question 15 first. With 15 children, question 1 maps
	/// to child 14 and question 15 to child 0.
	/// </summary>
	void SetQuestioninScorepanel (int QuestionNo)
	{
		var finalpos = scorePanelParent.childCount - QuestionNo;
		selectedQuestion.parent = scorePanelParent.GetChild (finalpos);
		selectedQuestion.localPosition = Vector3.zero;
	}

	//ConformationPopupController
	[Header ("CONFORMATION-POPUP")]
	[Space (20)]
	public GameObject ConformationPopup;
	public Text txt_ConformationMessage;

	/// <summary>
	/// TheMethod is non-null during this call, so the stored action runs its real branch before the
	/// popup close clears it.
	/// </summary>
	public void Button_Conform_Yes ()
	{
		SoundController.Instance.play_ClickAnswerChoose ();
		TheMethod ();
		ShowConformationMessage (false);
	}

	public void Button_Conform_No ()
	{
		SoundController.Instance.play_ClickAnswerChoose ();
		ShowConformationMessage (false);
	}

	/// <summary>
	/// When hiding, method defaults to null, which clears any pending action.
	/// </summary>
	void ShowConformationMessage (bool isshow, System.Action method = null, string Msg = "")
	{
		SoundController.Instance.play_ClickAnswerChoose ();
		ConformationPopup.SetActive (isshow);
		txt_ConformationMessage.text = Msg;
		TheMethod = method;
	}

	[Header ("RESULT-POPUP")]
	[Space (20)]
	public GameObject ResultPopup;
	public Text txt_ResultMessage;
	public Text txt_WonAmount;
	public GameObject ButtonResultNext;

	/// <summary>
	/// isnext true means the answer was correct with more questions to come, and the popup shows
	/// the amount won at CurrQueNo. Otherwise it shows the amount kept.
	/// </summary>
	void ShowResultPopup (bool isshow, bool isnext, string Msg = "")
	{
		ResultPopup.SetActive (isshow);
		txt_ResultMessage.text = Msg;

		ButtonResultNext.SetActive (isnext);

		if (isnext) {
			txt_WonAmount.text = rs_pricelist [CurrQueNo];
			SoundController.Instance.Play_GeneralBg ();
		} else {
			string left_amt;
			// 1 to 4 keep nothing, 5 to 9 keep the 5th prize, 10 to 14 and a miss at 15 keep the
			// 10th, and a win at 15 gives the top prize.
			if (CurrQueNo >= 1 && CurrQueNo <= 4)
				left_amt = "0";
			else if (CurrQueNo >= 5 && CurrQueNo <= 9)
				left_amt = rs_pricelist [5];
			else if (CurrQueNo >= 10 && (CurrQueNo <= 14 || savedclickedanswer + 1 != CurrentQuestion.Answer))
				left_amt = rs_pricelist [10];
			else
				left_amt = rs_pricelist [15];

			txt_WonAmount.text = left_amt;
		}
	}

	/// <summary>
	/// The next question is loaded before the counter and score marker advance, so CurrQueNo still
	/// names the question just answered while the new one loads.
	/// </summary>
	public void Button_ResultNext ()
	{
		ResultPopup.SetActive (false);
		LoadNextQuestion ();
		CurrQueNo++;
		SetQuestioninScorepanel (CurrQueNo);
	}

	public GameObject ResumeButton;

	/// <summary>
	/// Restores the Next button, which may have been hidden by a game-ending result, before
	/// leaving.
	/// </summary>
	public void Button_ResultHome ()
	{
		GoogleMobileAdsDemoScript.instance.ShowInterstitial ();
		SoundController.Instance.play_KBCtitle ();
		SoundController.Instance.Play_GeneralBg ();
		ChangeScreen (GAMESCREENS.MAINSCREEN);
		ButtonResultNext.SetActive (true);
		ResultPopup.SetActive (false);
	}

	//after the result popup finshed
	public void Button_ResumeGame ()
	{
	}

	/// <summary>
	/// Without a reward it returns to the main screen just like Button_ResultHome, minus the ad and
	/// sounds.
	/// </summary>
	public void RewardCallBACK ()
	{
		if (GoogleMobileAdsDemoScript.instance.isRewareded) {
			Debug.Log ("Loading NewQuestions");
		} else {
			ButtonResultNext.SetActive (true);
			ChangeScreen (GAMESCREENS.MAINSCREEN);
			ResultPopup.SetActive (false);
		}
	}

	/// <summary>
	/// While the play screen is shown, any held mouse button closes an open score panel.
	/// </summary>
	void Update ()
	{
		if (CurrentScreen == GAMESCREENS.PLAYSCREEN)
			if (Input.GetMouseButton (0))
				if (isscorepanelopen)
					OpenCloseScorePanel (false);

		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (CurrentScreen == GAMESCREENS.MAINSCREEN) {
			}
		}

	}

	/// <summary>
	/// Shares sum to 1. For example, a = 0.7 leaves 0.3; pol[1] drawn from 0.02 to 0.15, say 0.1,
	/// leaves 0.2; pol[2] drawn from 0.02 to 0.1, say 0.05, leaves 0.15 for pol[3].
	/// </summary>
	float[] PollDistribution ()
	{
		var pollarray = new float[4];
		var a = UnityEngine.Random.Range (0.6f, 0.8f); // 80 to 60 random
		pollarray [0] = a;
		float balance_pol = (1 - a);
		pollarray [1] = UnityEngine.Random.Range (0.02f, (balance_pol / 2));
		balance_pol -= pollarray [1];
		pollarray [2] = UnityEngine.Random.Range (0.02f, (balance_pol / 2));
		balance_pol -= pollarray [2];
		pollarray [3] = balance_pol;

		return pollarray;
	}

	/// <summary>
	/// Maps Answer 1 to 3 onto A to C, and any other value to D.
	/// </summary>
	string getAnswerinABC {
		get {
			if (CurrentQuestion.Answer == 1)
				return "A";
			if (CurrentQuestion.Answer == 2)
				return "B";
			if (CurrentQuestion.Answer == 3)
				return "C";
			return "D";
		}

	}
}
