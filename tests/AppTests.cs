/*
 * Starts the built program under mono as a new process for each Run, feeds it commands on standard
 * input and returns everything it printed. Each test gets its own temporary HOME with a
 * Tunnelblick configurations folder, a desktop, and a preferences file that points the server
 * address at the server folder beside the tests. A second Run within one test is a fresh start
 * that sees only what the first Run left on disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Newtonsoft.Json.Linq;
using Xunit;

namespace VPN_Sync_Mac.Tests
{
	// Runs the program as a user would: typed commands on its standard input, with its own HOME.
	public class AppTests
	{
		private static string sBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd ('/') + "/";
		/// <summary>
		/// The shared configurations folder is a fixed system path outside the per-test HOME, so
		/// the constructor deletes and recreates it for every test.
		/// </summary>
		private const string sShared = "/Library/Application Support/Tunnelblick/Shared";
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets a fresh home named by a
		/// GUID.
		/// </summary>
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
			// A later line for the same key wins, because the stub's NSUserDefaults overwrites the
			// earlier value. The program reads this file only while its bundle identifier is
			// com.example.vpn-sync.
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
			// The commands go in as one block that ends with quit, and closing the stream makes
			// any later read return end of input.
			p.StandardInput.Write (string.Join ("\n", commands) + "\nquit\n");
			p.StandardInput.Close ();
			string s = p.StandardOutput.ReadToEnd () + p.StandardError.ReadToEnd ();
			p.WaitForExit ();
			return s;
		}

		// The PINs issued for stubs/server's users.
		private string Login (string sUsername, string sPIN = null)
		{
			// For example, Login("alice") gives three lines: type txtUsername alice, type txtPIN
			// d3982 and click btnLogin. Any other user given no PIN gets cbbf4.
			return "type txtUsername " + sUsername + "\ntype txtPIN " + (sPIN ?? (sUsername == "alice" ? "d3982" : "cbbf4")) + "\nclick btnLogin";
		}

		[Fact]
		public void StartShowsSplashThenWindowWithInstalledConfigurations ()
		{
			Directory.CreateDirectory (sLocal + "/Alpha.tblk");
			Directory.CreateDirectory (sLocal + "/Beta.tblk");
			Directory.CreateDirectory (sShared + "/Gamma.tblk");
			// The first screen is the splash at #overview. Close returns to the main window and
			// Help opens the page at #using. Don't show again stores the setting that makes the
			// next start open on MainViewController.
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
			// With no commands, the input is just an empty line followed by quit.
			Assert.Contains ("Tunnelblick Missing", Run ());
		}

		[Fact]
		public void SignInIsStoredEncryptedAndRestoredAtNextStart ()
		{
			// ShowSpash=1 skips the splash, so the main window is in front from the start.
			Defaults ("ShowSpash=1");
			string s = Run (Login ("alice"), "show");
			Assert.Contains ("Logged in as: alice", s);
			// The stored preferences must not hold the username in plain text.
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
			// The 1 answers the login failure alert with its first button.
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

		[Fact]
		public void SyncAnsweredYesDeletesOutdatedAndInstallsNew ()
		{
			Defaults ("ShowSpash=1");
			Directory.CreateDirectory (sLocal + "/Alpha.tblk");
			Directory.CreateDirectory (sLocal + "/Old.tblk");
			// Each 1 takes the first button of an alert that follows, and Close dismisses the
			// tunnelblick help page shown after the sync.
			string s = Run (Login ("alice"), "click btnSyncServers", "1", "1", "1", "show", "click Close", "show");
			Assert.Contains ("Server: 203.0.113.40 : 8388\nEncryption: aes-256-cfb\nPassword: alice\nName: SS-Tokyo", s);
			Assert.Contains ("Removed | Local | Old.tblk", s);
			Assert.Contains ("Yes | Local | Alpha.tblk", s);
			Assert.Contains (_sHome + "/Desktop/alice-Tunnelblick-keys", s);
			Assert.Contains ("help.en-US.html#tunnelblick", s);
			Assert.False (Directory.Exists (sLocal + "/Old.tblk"));
			Assert.Contains ("remote 198.51.100.20", File.ReadAllText (_sHome + "/Desktop/alice-Tunnelblick-keys/Delta.tblk/Delta.ovpn"));
			Assert.True (File.Exists (_sHome + "/Desktop/alice-Tunnelblick-keys/Echo.tblk/Echo.ovpn"));
			// Alpha is already installed, so no package is written for it; packages are written
			// for Delta and Echo.
			Assert.False (Directory.Exists (_sHome + "/Desktop/alice-Tunnelblick-keys/Alpha.tblk"));
		}

		[Fact]
		public void SyncAnsweredNoKeepsAllAndInstallsNothing ()
		{
			Defaults ("ShowSpash=1");
			Directory.CreateDirectory (sLocal + "/Old.tblk");
			// Answering 2 picks each alert's second button, so nothing is removed or installed.
			string s = Run (Login ("bob"), "click btnSyncServers", "2", "2", "show");
			Assert.Contains ("ShadowSocks is not enabled for your account.", s);
			Assert.Contains ("No | Local | Old.tblk", s);
			Assert.Contains ("New | Not Installed | Delta", s);
			Assert.True (Directory.Exists (sLocal + "/Old.tblk"));
			Assert.False (Directory.Exists (_sHome + "/Desktop/bob-Tunnelblick-keys"));
		}

		[Fact]
		public void SyncWithoutServerListLogsError ()
		{
			Defaults ("ShowSpash=1");
			// This second ServerUrl line overrides the first and points at a folder that does not
			// exist.
			Defaults ("ServerUrl=file://" + _sHome + "/nowhere");
			Assert.Contains ("Error - server list download zero bytes", Run (Login ("bob"), "click btnSyncServers", "show"));
		}

		[Fact]
		public void RemoveAllDeletesEveryConfigurationOnlyWhenConfirmed ()
		{
			Defaults ("ShowSpash=1");
			Directory.CreateDirectory (sLocal + "/Alpha.tblk");
			Directory.CreateDirectory (sShared + "/Gamma.tblk");
			// Declining with 2 leaves Alpha in place.
			Run ("click btnRemoveAllServers", "2");
			Assert.True (Directory.Exists (sLocal + "/Alpha.tblk"));
			string s = Run (Login ("bob"), "click btnRemoveAllServers", "1", "1", "click btnSyncServers", "2", "show");
			Assert.Contains ("[2] configurations were removed.", s);
			Assert.False (Directory.Exists (sLocal + "/Alpha.tblk"));
			Assert.False (Directory.Exists (sShared + "/Gamma.tblk"));
			// After the removal, the sync lists Alpha as new and not installed.
			Assert.Contains ("New | Not Installed | Alpha", s);
		}

		[Fact]
		public void UpdateCheckShowsUpdateOnlyForANewerVersion ()
		{
			Defaults ("ShowSpash=1");
			string s = Run ("show", "click btnUpdate");
			Assert.Contains ("lblUpdate: A new version is available. [red]\nbtnUpdate: Update\n", s);
			Assert.Contains ("Opening file://" + sBase + "server/wp/downloads/", s);
			Directory.CreateDirectory (_sHome + "/srv/vpnchecker");
			// A server version of 1.0 against the installed 1.0 is not newer, so the label turns
			// green and the button hides.
			File.WriteAllText (_sHome + "/srv/vpnchecker/version.json", "{\"sVersion\":\"1.0\"}");
			Defaults ("ServerUrl=file://" + _sHome + "/srv");
			Assert.Contains ("lblUpdate: You have the latest version. [rgb(0,148,0)]\nbtnUpdate: Update (hidden)", Run ("show"));
		}

		[Fact]
		public void ShadowSocksExportWritesEachServerWithTheAccount ()
		{
			Defaults ("ShowSpash=1");
			Assert.Contains ("help.en-US.html#shadowsocks", Run (Login ("alice"), "click btnSyncServers", "2", "click btnSSupdate", "show"));
			JObject json = JObject.Parse (File.ReadAllText (_sHome + "/Desktop/alice_ssimport.json"));
			Assert.Equal (1080, (int)json ["localPort"]);
			Assert.Equal (new [] { "SS-Tokyo", "SS-Paris" }, json ["configs"].Select (c => (string)c ["remarks"]));
			JToken cfg = json ["configs"] [1];
			Assert.Equal ("198.51.100.50:8388 aes-256-cfb alice", cfg ["server"] + ":" + cfg ["server_port"] + " " + cfg ["method"] + " " + cfg ["password"]);
		}

		[Fact]
		public void LanguageSwitchRelabelsAndLastsToTheNextStart ()
		{
			Defaults ("ShowSpash=1");
			// A click finds the button by its title, here 中文.
			Assert.Contains ("btnLogin: 登录", Run ("click 中文", "show"));
			string s = Run ("show", "click Help", "show");
			Assert.Contains ("boxUserInfo: 用户信息", s);
			Assert.Contains ("help.zh-CN.html#using", s);
			Assert.Contains ("btnLogin: Login", Run ("click English", "show"));
		}

		[Fact]
		public void SyncInRussianDeletesOutdatedConfigurations ()
		{
			// One call adds two lines, so the session starts in Russian with the splash turned
			// off.
			Defaults ("ShowSpash=1\nlanguage=ru-RU");
			Directory.CreateDirectory (sLocal + "/Old.tblk");
			Assert.Contains ("Removed | Local | Old.tblk", Run (Login ("bob"), "click btnSyncServers", "1", "2", "show"));
			Assert.False (Directory.Exists (sLocal + "/Old.tblk"));
		}
	}
}
