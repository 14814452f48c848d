using System;
using System.Diagnostics;
using System.IO;

using Xunit;

namespace VPN_Sync_Mac.Tests
{
	// Runs the program as a user would: typed commands on its standard input, with its own HOME.
	public class AppTests
	{
		private static string sBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd ('/') + "/";
		private const string sShared = "/Library/Application Support/Tunnelblick/Shared";
		private string _sHome = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ("N"));
		private string sLocal => _sHome + "/Library/Application Support/Tunnelblick/Configurations";

		public AppTests ()
		{
			Directory.CreateDirectory (sLocal);
			Directory.CreateDirectory (_sHome + "/Library/Preferences");
			Directory.CreateDirectory (_sHome + "/Desktop");
			if (Directory.Exists (sShared))
				Directory.Delete (sShared, true);
			Directory.CreateDirectory (sShared);
			Defaults ("ServerUrl=file://" + sBase + "server");
		}

		private void Defaults (string sLine)
		{
			File.AppendAllText (_sHome + "/Library/Preferences/com.example.vpn-sync.defaults", sLine + "\n");
		}

		private string Run (params string [] commands)
		{
			var psi = new ProcessStartInfo ("mono", "\"" + sBase + "VPN_Sync_Mac.exe\"") {
				UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
			};
			psi.EnvironmentVariables ["HOME"] = _sHome;
			psi.EnvironmentVariables ["LANG"] = "C.UTF-8";
			Process p = Process.Start (psi);
			p.StandardInput.Write (string.Join ("\n", commands) + "\nquit\n");
			p.StandardInput.Close ();
			string s = p.StandardOutput.ReadToEnd () + p.StandardError.ReadToEnd ();
			p.WaitForExit ();
			return s;
		}

		private static string PIN (string sUsername)
		{
			var md5 = System.Security.Cryptography.MD5.Create ();
			var sha1 = System.Security.Cryptography.SHA1.Create ();
			string sMd5 = BitConverter.ToString (md5.ComputeHash (System.Text.Encoding.UTF8.GetBytes (sUsername))).Replace ("-", "").ToLower ();
			return BitConverter.ToString (sha1.ComputeHash (System.Text.Encoding.UTF8.GetBytes (sMd5))).Replace ("-", "").Substring (0, 5);
		}

		private string Login (string sUsername, string sPIN = null)
		{
			return "type txtUsername " + sUsername + "\ntype txtPIN " + (sPIN ?? PIN (sUsername)) + "\nclick btnLogin";
		}

		[Fact]
		public void StartShowsSplashThenWindowWithInstalledConfigurations ()
		{
			Directory.CreateDirectory (sLocal + "/Alpha.tblk");
			Directory.CreateDirectory (sLocal + "/Beta.tblk");
			Directory.CreateDirectory (sShared + "/Gamma.tblk");
			string s = Run ("show", "click Close", "show", "click Help", "show", "click Don't show again");
			Assert.Contains ("help.en-US.html#overview", s);
			Assert.Contains ("lblVersion: Version 1.0", s);
			Assert.Contains (" | Local | Alpha.tblk", s);
			Assert.Contains (" | Local | Beta.tblk", s);
			Assert.Contains (" | Shared | Gamma.tblk", s);
			Assert.Contains ("You are NOT logged in.", s);
			Assert.Contains ("help.en-US.html#using", s);
			Assert.StartsWith ("== MainViewController", Run ("show"));
		}

		[Fact]
		public void StartWithoutTunnelblickAlerts ()
		{
			Directory.Delete (sLocal);
			Assert.Contains ("Tunnelblick Missing", Run ());
		}

		[Fact]
		public void SignInIsStoredEncryptedAndRestoredAtNextStart ()
		{
			Defaults ("ShowSpash=1");
			string s = Run (Login ("alice"), "show");
			Assert.Contains ("Logged in as: alice", s);
			Assert.DoesNotContain ("alice", File.ReadAllText (_sHome + "/Library/Preferences/com.example.vpn-sync.defaults"));
			s = Run ("show");
			Assert.Contains ("You are logged in.", s);
			Assert.Contains ("txtUsername: alice", s);
			Assert.Contains ("btnLogin: Login (disabled)", s);
			Assert.Contains ("btnSyncServers: Sync servers\n", s);
		}

		[Fact]
		public void WrongPinAlertsAndTurnsLabelsRed ()
		{
			Defaults ("ShowSpash=1");
			string s = Run (Login ("alice", "00000"), "1", "show");
			Assert.Contains ("Login failed", s);
			Assert.Contains ("lblPIN: PIN: [red]", s);
			Assert.Contains ("btnSyncServers: Sync servers (disabled)", s);
		}

		[Fact]
		public void ResetForgetsTheSignIn ()
		{
			Defaults ("ShowSpash=1");
			Run (Login ("alice"), "click btnReset");
			string s = Run ("show");
			Assert.Contains ("You are NOT logged in.", s);
			Assert.Contains ("btnReset: Reset (disabled)", s);
		}
	}
}
