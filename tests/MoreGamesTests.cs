/*
 * Tests the more-games strip from scene load to button press. One run starts a local Python server
 * script and routes HttpClient through it as a proxy; the others use a saved list or no server.
 * Assertions cover the strip's visibility, the fetched and saved list, slot names, icon sizes and
 * the link a slot opens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class MoreGamesTests : Scene
{
	static StaticPanelGameAPI api { get { return StaticPanelGameAPI.Instance; } }

	[Fact]
	public void First_start_of_the_day_fetches_skips_itself_and_saves_the_list ()
	{
		// Binding port 0 gets a free port from the system; the listener is stopped so the server
		// can bind that port.
		var listener = new TcpListener (IPAddress.Loopback, 0);
		listener.Start ();
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop ();
		var script = Path.Combine (AppContext.BaseDirectory, "../../../../stubs/moregames_server.py");
		using (var server = Process.Start ("python3", script + " " + port)) {
			try {
				// Polls up to 50 times at 100 ms, about 5 seconds, until the server accepts a
				// connection.
				for (int i = 0; i < 50 && !Listening (port); i++)
					Thread.Sleep (100);
				// WWW builds a new HttpClient for each request, and such a client uses
				// DefaultProxy, so the game's requests reach the local server whatever host they
				// name.
				HttpClient.DefaultProxy = new WebProxy ("http://127.0.0.1:" + port);
				Program.Load ();
				Do ("", "");
			} finally {
				// The server is killed even if Load throws; the fetch has already finished because
				// WWW waits for the answer in its constructor.
				server.Kill ();
			}
		}
		Assert.True (api.MoreGameStaticanel.activeSelf);
		Assert.Equal (4, api.AppDetails.Count);
		for (int i = 0; i < 4; i++) {
			Assert.Equal (i, api.AppDetails [i].Id);
			Assert.DoesNotContain (Application.identifier, api.AppDetails [i].Link);
			Assert.Equal (api.AppDetails [i].Name, StaticMoreGameController.instance.txt_GameNames [i].text);
			Assert.Equal (64, StaticMoreGameController.instance.img_GameIcons [i].sprite.texture.width);
		}
		Assert.Equal (4, Prefs.LoadJson<List<StaticDetails>> ("MoreGameListStatic").Count);
		Do ("Button_MoreGame 2");
		Assert.Contains ("OpenURL " + api.AppDetails [2].Link, log.ToString ());
	}

	static bool Listening (int port)
	{
		try {
			new TcpClient ("127.0.0.1", port).Dispose ();
			return true;
		} catch (SocketException) {
			return false;
		}
	}

	[Fact]
	public void A_later_start_the_same_day_shows_the_saved_list ()
	{
		// Today's day under KidsDate plus a saved list: the test expects the saved list on the
		// strip.
		PlayerPrefs.SetInt ("KidsDate", DateTime.Today.Day);
		Prefs.SaveJson ("MoreGameListStatic", new List<StaticDetails> { new StaticDetails (0, "Saved Game", "https://play.google.com/store/apps/details?id=x", "") });
		Program.Load ();
		Do ("");
		Assert.True (api.MoreGameStaticanel.activeSelf);
		Assert.Equal ("Saved Game", StaticMoreGameController.instance.txt_GameNames [0].text);
	}

	[Fact]
	public void With_the_server_down_the_strip_is_hidden ()
	{
		Program.Load ();
		// The strip is forced visible first, so the assertion proves that the failed fetch hides
		// it and saves nothing.
		api.MoreGameStaticanel.SetActive (true);
		Do ("");
		Assert.False (api.MoreGameStaticanel.activeSelf);
		Assert.False (PlayerPrefs.HasKey ("MoreGameListStatic"));
	}
}
