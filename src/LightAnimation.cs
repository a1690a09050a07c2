using System.Collections;
using UnityEngine;

// The lights around the question: a chase over the child lights, on one after another, then off.
public class LightAnimation : MonoBehaviour
{
	public float StepTime = 0.1f;

	public void AnimateQuestionLight ()
	{
		StopCoroutine ("Chase");
		StartCoroutine ("Chase");
	}

	IEnumerator Chase ()
	{
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (true);
			yield return new WaitForSeconds (StepTime);
		}
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild (i).gameObject.SetActive (false);
	}
}
