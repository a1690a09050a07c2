// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): only the
// members the game's scripts call, plus EngineLoop, the entry point a host uses to run frames on a
// fixed step of the engine clock. It renders nothing; the host prints the active texts and images.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float Step = 0.05f;
		public static readonly List<GameObject> Objects = new List<GameObject> ();
		internal static readonly List<Routine> Routines = new List<Routine> ();
		static int frame;

		// Loading a scene replaces the previous one.
		public static void Clear ()
		{
			Objects.Clear ();
			Routines.Clear ();
		}

		public static void Frame ()
		{
			Time.time = ++frame * Step;
			var live = Objects.Where (o => o.Live).SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ();
			foreach (var b in live.Where (b => !b.started)) {
				b.started = true;
				b.Call ("Start");
			}
			foreach (var b in live)
				b.Call ("Update");
			Resume (r => !r.endOfFrame && r.wake <= Time.time + 0.001f);
			Resume (r => r.endOfFrame);
		}

		public static void Run (float seconds)
		{
			for (float t = 0; t < seconds - 0.001f; t += Step)
				Frame ();
		}

		static void Resume (Func<Routine, bool> due)
		{
			foreach (var r in Routines.Where (due).ToList ())
				if (Routines.Remove (r))
					r.Next ();
		}
	}

	class Routine
	{
		public MonoBehaviour owner;
		public string name;
		public IEnumerator body;
		public float wake;
		public bool endOfFrame;

		/// <summary>
		/// Coroutines go on here after their object is hidden or destroyed, whereas Unity stops
		/// them with the object.
		/// </summary>
		public void Next ()
		{
			if (!body.MoveNext ())
				return;
			var y = body.Current;
			endOfFrame = y is WaitForEndOfFrame;
			// null and a finished WWW resume next frame.
			wake = Time.time + (y is WaitForSeconds w ? w.seconds : EngineLoop.Step / 2);
			EngineLoop.Routines.Add (this);
		}
	}

	public class Object
	{
		public string name;

		public static void Destroy (Object obj)
		{
			// Only a GameObject is removed, and at once; Unity also destroys components and waits
			// until the end of the frame.
			if (obj is GameObject g)
				EngineLoop.Objects.Remove (g);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		bool active = true;
		// Every object of this game is a UI object, so its transform is a RectTransform.
		public readonly Transform transform = new RectTransform ();

		public GameObject (string name)
		{
			this.name = name;
			transform.gameObject = this;
			EngineLoop.Objects.Add (this);
		}

		public bool activeSelf { get { return active; } }
		internal bool Live { get { return active && (transform.parent == null || transform.parent.gameObject.Live); } }

		public void SetActive (bool value)
		{
			active = value;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add (c);
			(c as MonoBehaviour)?.Call ("Awake");
			return c;
		}

		public T GetComponent<T> () where T : class
		{
			return components.OfType<T> ().FirstOrDefault ();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : class
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component
	{
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// This is a field, so localPosition.x can be assigned directly; in Unity it is a property,
		/// and such an assignment does not compile.
		/// </summary>
		public Vector3 localPosition;
		readonly List<Transform> children = new List<Transform> ();
		Transform parentT;

		public Transform parent {
			get { return parentT; }
			set {
				parentT?.children.Remove (this);
				parentT = value;
				value?.children.Add (this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index)
		{
			return children [index];
		}
	}

	public class RectTransform : Transform
	{
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		internal object Call (string method)
		{
			return GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke (this, null);
		}

		public void StartCoroutine (string methodName)
		{
			new Routine { owner = this, name = methodName, body = (IEnumerator)Call (methodName) }.Next ();
		}

		public void StartCoroutine (IEnumerator routine)
		{
			new Routine { owner = this, body = routine }.Next ();
		}

		public void StopCoroutine (string methodName)
		{
			EngineLoop.Routines.RemoveAll (r => r.owner == this && r.name == methodName);
		}

		public void Invoke (string methodName, float time)
		{
			StartCoroutine (Later (methodName, time));
		}

		IEnumerator Later (string methodName, float time)
		{
			yield return new WaitForSeconds (time);
			Call (methodName);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	public static class Time
	{
		public static float time;
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3 (0, 0, 0), one = new Vector3 (1, 1, 1);

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class Animation : Component
	{
		public void Blend (string animation)
		{
			Debug.Log ("animation " + gameObject.name + ": blend " + animation);
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// Plays nothing: it logs each clip it starts, and a played clip lasts its length on the clock.
	public class AudioSource : Component
	{
		public AudioClip clip;
		float end;

		public bool isPlaying { get { return clip != null && Time.time < end; } }

		public void Play ()
		{
			end = Time.time + clip.length;
			Debug.Log ("audio " + gameObject.name + ": " + clip.name);
		}

		public void PlayOneShot (AudioClip clip, float volumeScale = 1)
		{
			Debug.Log ("audio " + gameObject.name + ": one shot " + clip.name);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values, where Unity reports the real screen size.
		/// </summary>
		public static int width = 720, height = 1280;
	}

	public enum TextureFormat
	{
		RGB24
	}

	public class Texture2D : Object
	{
		public readonly int width, height;

		public Texture2D (int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipChain = false)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Only logs the call; Unity copies the screen's pixels into the texture.
		/// </summary>
		public void ReadPixels (Rect source, int destX, int destY)
		{
			Debug.Log ("screen read into a " + width + "x" + height + " texture");
		}

		public void Apply ()
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, name = "icon " + texture.width + "x" + texture.height };
		}
	}

	public static class Application
	{
		public static string identifier = "";
		public static string persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "KBCQuiz");
		public static readonly string streamingAssetsPath = Path.Combine (AppContext.BaseDirectory, "StreamingAssets");

		// Stands in for the store or the browser.
		public static void OpenURL (string url)
		{
			Console.WriteLine ("OpenURL " + url);
		}
	}

	// Kept in a file under persistentDataPath, so they last between runs as on a phone.
	public static class PlayerPrefs
	{
		static string PrefsFile { get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Load ()
		{
			return File.Exists (PrefsFile) ? JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (PrefsFile)) : new Dictionary<string, string> ();
		}

		public static bool HasKey (string key)
		{
			return Load ().ContainsKey (key);
		}

		public static string GetString (string key, string defaultValue = "")
		{
			return Load ().TryGetValue (key, out var v) ? v : defaultValue;
		}

		/// <summary>
		/// Each set writes the file at once, whereas Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		public static void SetString (string key, string value)
		{
			var prefs = Load ();
			prefs [key] = value;
			Directory.CreateDirectory (Application.persistentDataPath);
			File.WriteAllText (PrefsFile, JsonConvert.SerializeObject (prefs));
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return int.Parse (GetString (key, defaultValue.ToString ()));
		}

		public static void SetInt (string key, int value)
		{
			SetString (key, value.ToString ());
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Mathf
	{
		public static float Abs (float f)
		{
			return Math.Abs (f);
		}

		public static int RoundToInt (float f)
		{
			return (int)Math.Round (f);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();

		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}

		/// <summary>
		/// Never returns max, whereas Unity's float Range can.
		/// </summary>
		public static float Range (float min, float max)
		{
			return min + (float)random.NextDouble () * (max - min);
		}
	}

	public enum KeyCode
	{
		Escape
	}

	// The host sets what is held or pressed for the next frame.
	public static class Input
	{
		public static bool mouseHeld;
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();

		/// <summary>
		/// The button number is ignored; Unity tells the buttons apart.
		/// </summary>
		public static bool GetMouseButton (int button)
		{
			return mouseHeld;
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return keysDown.Contains (key);
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header)
		{
		}
	}

	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute (float height)
		{
		}
	}

	// A real HTTP GET; it waits for the answer, so it is done when built.
	public class WWW : IDisposable
	{
		public readonly string text = "", error;
		readonly byte[] bytes = new byte[0];

		public WWW (string url)
		{
			try {
				using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) }) {
					var answer = client.GetAsync (url).GetAwaiter ().GetResult ();
					if (answer.IsSuccessStatusCode) {
						bytes = answer.Content.ReadAsByteArrayAsync ().GetAwaiter ().GetResult ();
						text = System.Text.Encoding.UTF8.GetString (bytes);
					} else
						error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public bool isDone { get { return true; } }

		// The answer is read whole in the constructor, so nothing is left to release.
		public void Dispose ()
		{
		}

		// The size is read from the PNG header; the pixels are not decoded.
		public Texture2D texture {
			get { return bytes.Length < 24 ? new Texture2D (0, 0) : new Texture2D (Big (16), Big (20)); }
		}

		int Big (int at)
		{
			return bytes [at] << 24 | bytes [at + 1] << 16 | bytes [at + 2] << 8 | bytes [at + 3];
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Button : Component
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Component
	{
		public static EventSystem current;
	}
}
