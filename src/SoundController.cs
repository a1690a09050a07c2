/*
 * Routes game sounds to three AudioSources: clicks on the effects source, title and new-question
 * stings on the background source, and wait or result clips on a third. After a question sting
 * ends, a coroutine starts the waiting clip unless Play_GeneralBg cancels it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class SoundController : MonoBehaviour
{
    public static SoundController Instance;
    public AudioSource audioBg;
    public AudioSource audioSfx;
    public AudioSource audiobgLoop;
    public AudioClip clip_title;
    public AudioClip Clip_TikButton;
    public AudioClip Clip_Button;
    public AudioClip clip_AnswerChoose;
    public AudioClip Clip_Newquestion;
    public AudioClip clip_LoopWaitingforAnswerwave;
    public AudioClip clip_LoopResultpopupwave;

    public void Awake()
    {
        Instance = this;
    }
    public void Start()
    {
        play_KBCtitle();
    }
    public void play_KBCtitle()
    {
        audioBg.PlayOneShot(clip_title, 0.4f);
    }
    public void play_ButtonTik()
    {
        audioSfx.PlayOneShot(Clip_TikButton);
    }
    public void play_ButtonClick()
    {
        audioSfx.PlayOneShot(Clip_Button);
    }
    public void play_ClickAnswerChoose()
    {
        audioSfx.PlayOneShot(clip_AnswerChoose);
    }
    public void play_NewQuestion()
    {
        audioBg.clip = Clip_Newquestion;
        audioBg.Play();
        // Started by string name so that StopCoroutine with the same name in Play_GeneralBg can
        // cancel it.
        StartCoroutine("WaitAnswerDisplayed");

    }
    IEnumerator WaitAnswerDisplayed()
    {
        // Polls every 0.2 seconds, so the waiting clip may start up to that long after the sting
        // ends.
        while (audioBg.isPlaying)
        {
            yield return new WaitForSeconds(0.2f);
        }
        audiobgLoop.clip = clip_LoopWaitingforAnswerwave;
        audiobgLoop.Play();
    }
    public void Play_GeneralBg()
    {
        StopCoroutine("WaitAnswerDisplayed");
        audiobgLoop.clip = clip_LoopResultpopupwave;
        audiobgLoop.Play();
    }
}
