using UnityEngine;

// One screen of the game; ChangeScreen shows one and hides the others.
public class CPanel : MonoBehaviour
{
	public void SetActive (bool state)
	{
		gameObject.SetActive (state);
	}
}
