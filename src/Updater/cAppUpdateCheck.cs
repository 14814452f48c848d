/*
 * Fetches the server's version.json in the background as soon as it is constructed. When the file
 * arrives, it tells the controller whether the server's version is newer. Any failure is only
 * written to the console, and then the controller is not called.
 */
using System;
using System.Net;

using Newtonsoft.Json;

namespace VPN_Sync_Mac.Updater
{
	public class cVersionInfo
	{
		public string sVersion;
	}

	public class cAppUpdateCheck
	{
		private string _sVersion;
		private MainViewController _controller;

		public cAppUpdateCheck (string sVersion, MainViewController controller)
		{
			_sVersion = sVersion;
			_controller = controller;
			WebClient client = new WebClient ();
			client.Proxy = null;
			client.DownloadStringCompleted += VersionDownloadComplete;
			client.DownloadStringAsync (new Uri (MainViewController.ServerUrl + "/vpnchecker/version.json"));
		}

		private void VersionDownloadComplete (object sender, DownloadStringCompletedEventArgs e)
		{
			cVersionInfo ver;
			bool bNewer;
			try
			{
				ver = JsonConvert.DeserializeObject<cVersionInfo> (e.Result);
				// Version compares part by part: 1.0.1 is newer than 1.0, and two equal versions
				// give false.
				bNewer = new Version (ver.sVersion) > new Version (_sVersion);
			}
			catch (Exception ex)
			{
				// When the download failed, e.Result throws a wrapper whose inner exception holds
				// the real error.
				Console.WriteLine ("Update check: " + (ex.InnerException ?? ex).Message);
				return;
			}
			_controller.UpdateCheckFinished (bNewer, ver);
		}
	}
}
