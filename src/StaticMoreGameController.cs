/*
 * Fills the more-games strip from StaticPanelGameAPI.Instance.AppDetails: DownloadData writes each
 * entry's name into a slot at once and starts one coroutine per slot to fetch its icon, and
 * Button_MoreGame opens an entry's link.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Shows StaticPanelGameAPI's list on the more-games strip, one slot an entry.
public class StaticMoreGameController : MonoBehaviour
{
	public static StaticMoreGameController instance;
	public Text [] txt_GameNames;
	public Image [] img_GameIcons;

	void Awake ()
	{
		instance = this;
	}

	public void DownloadData ()
	{
		var apps = StaticPanelGameAPI.Instance.AppDetails;
		// Stops at the shorter of the list and the slots, so six entries fill four slots, while
		// two entries leave slots 2 and 3 as they were.
		for (int i = 0; i < apps.Count && i < txt_GameNames.Length; i++) {
			txt_GameNames [i].text = apps [i].Name;
			StartCoroutine (DownloadIcon (i, apps [i].IconLink));
		}
	}

	IEnumerator DownloadIcon (int slot, string link)
	{
		WWW www = new WWW (link);
		yield return www;
		// On a failed download the slot keeps whatever sprite it had.
		if (www.error == null) {
			var icon = www.texture;
			img_GameIcons [slot].sprite = Sprite.Create (icon, new Rect (0, 0, icon.width, icon.height), new Vector2 (0.5f, 0.5f));
		}
		www.Dispose ();
	}

	// The slot's button passes the entry's id.
	public void Button_MoreGame (int id)
	{
		Application.OpenURL (StaticPanelGameAPI.Instance.AppDetails [id].Link);
	}
}
