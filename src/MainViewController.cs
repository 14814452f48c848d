/*
 * Main window controller that logs a user in against a PIN derived from the username, lists the
 * Tunnelblick configurations installed on the Mac, and reconciles them with a server list
 * downloaded from ServerUrl. ViewDidLoad sets the language and resource manager, restores
 * encrypted credentials from the user defaults, and fills ServerTable from the per-user and shared
 * Tunnelblick folders through _DataSource. Syncing downloads a text list to the temp folder, and
 * its completion handler marks installed rows as found or not, adds rows for missing servers, and
 * offers to delete stale ones or hand new ones to cMacTunnelBlickRepackager. The same list's
 * ShadowSocks lines are kept in _SSservers with the account data in _json, which btnSSupdate_Click
 * later writes out as an import file. Language buttons store a culture code and re-run
 * GlobalizeApp, which must run before any rm lookup.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;

using AppKit;
using Foundation;
using Org.BouncyCastle.Crypto.Paddings;
using System.IO;
using Org.BouncyCastle.Crypto.Engines;
using VPN_Sync_Mac.Crypto;
using VPN_Sync_Mac.Utilities;
using VPN_Sync_Mac.ShadowSocks;
using VPN_Sync_Mac.Updater;
using Newtonsoft.Json;
using System.Net;
using System.Resources;
using System.ComponentModel;
using System.Collections.Generic;

namespace VPN_Sync_Mac
{
	[Register ("ViewController")]
	public partial class MainViewController : NSViewController
	{
		#region /* Variables */
		/// <summary>
		/// PKCS7 padding and UTF-8 encoding shared by every AESEncryption and AESDecryption call;
		/// both stay null until ViewDidLoad assigns them.
		/// </summary>
		private IBlockCipherPadding _padding;
		private Encoding _encoding;
		/// <summary>
		/// Table model behind ServerTable; sync fills in each row's _Valid status, and
		/// btnRemoveAllServersClick replaces it with an empty model.
		/// </summary>
		private cServerTableDataSource _DataSource;
		/// <summary>
		/// Set by ServerListDownloadComplete; btnSSupdate_Click reads its port and username, and
		/// that button is only enabled after _json reports bEnabled.
		/// </summary>
		private cShadowSocksJSON _json;
		private string _sEncryptionKey = "REPLACE_WITH_24CHAR_KEY!";
		/// <summary>
		/// Static and null until SetResource runs, so every rm.GetString call depends on
		/// GlobalizeApp having run first.
		/// </summary>
		private static ResourceManager rm;
		/// <summary>
		/// ShadowSocks servers from the last sync; cleared and refilled only when the user's
		/// ShadowSocks account is enabled.
		/// </summary>
		private List<cServer> _SSservers = new List<cServer>();
		/// <summary>
		/// Temp folder chosen by btnSyncServersClick and read back by the download completion
		/// handler to find the file.
		/// </summary>
		private string _tmpPath = "";
		/// <summary>
		/// Help section to open; set just before each PerformSegue and handed on in
		/// PrepareForSegue.
		/// </summary>
		private string _AnchorTag = "";
		/// <summary>
		/// Resources folder inside the app bundle, where SetResource looks for the resource files.
		/// </summary>
		private string strResourcesPath = NSBundle.MainBundle.BundlePath + "/" + "Resources";
		private string _sCultureCode = "en-US"; //Culture code used to change languages.  Set default before reading the stored value.
		#endregion
		
		private enum eTunnelBlickLoc
		{
			Local = 0,
			Shared = 1,
			Internet = 2
		}
		
		// The provider's server: "ServerUrl" in the user defaults, or the provider's own address.
		internal static string ServerUrl
		{
			get { return NSUserDefaults.StandardUserDefaults.StringForKey("ServerUrl") ?? "https://vpn-host.example"; }
		}
		
		public MainViewController (IntPtr handle) : base (handle)
		{

		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			
			// The culture must be known and rm created before the version label below, since rm is
			// null until GlobalizeApp runs.
			GetLanguageCode();
			GlobalizeApp();
			
			string _sVersion = cAppVersionInfo.AppVersion;
			lblVersion.StringValue = rm.GetString("frmMain.0008") + " " + _sVersion;
					
			// Both must be set before the credential decryption below, which uses them.
			_padding = new Pkcs7Padding();
			_encoding = Encoding.UTF8;
			
			btnReset.Enabled = false;
			
			NSUserDefaults userDefaults = NSUserDefaults.StandardUserDefaults;
			string	_sCredentials = userDefaults.StringForKey("credentials");
		    // A missing key or an empty string counts as logged out; btnReset_Click writes an
		    // empty string for exactly this check.
		    if (_sCredentials != "" && _sCredentials != null) {
		    		try
					{
		    			// A value that fails to decrypt or parse only logs the message, so
		    			// btnReset stays disabled and no login line is written.
		    			cUserCredentials _UserCred = JsonConvert.DeserializeObject<cUserCredentials>(AESDecryption(_sCredentials,_sEncryptionKey, true));
		    			txtUsername.StringValue = _UserCred.Username;
						txtPIN.StringValue = _UserCred.PIN;
						btnLogin.Enabled = false;
						btnReset.Enabled = true;
						btnSyncServers.Enabled = true;
						rtb.TextStorage.Append(new NSAttributedString ("You are logged in. \n"));
				    }
					catch(Exception ex)
					{
						Console.WriteLine(ex.Message);
					}
		   }
		   else
		   {
		    	 rtb.TextStorage.Append(new NSAttributedString ("You are NOT logged in. \n"));
		   }
				
			try{
				// Starts empty and stays empty when the per-user Tunnelblick folder is missing;
				// the alert below is shown instead.
				_DataSource = new cServerTableDataSource();
				
				string _sPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Library/Application Support/Tunnelblick/Configurations";
				DirectoryInfo _diLocalPath = new DirectoryInfo(_sPath);
				if(_diLocalPath.Exists){
					// The shared folder is scanned only here; if it is missing, GetDirectories
					// throws, the catch below reports it, and the table is left unbound.
					_DataSource = GetExistingVPNServers(_DataSource, _sPath);
				}
				else
				{
					NSAlert alert = new NSAlert() {
	                	AlertStyle = NSAlertStyle.Critical,
	                    InformativeText = "Tunnelblick is not installed on this Mac",
	                	MessageText = "Tunnelblick Missing"
	            	};  
	            	alert.RunModal ();
				}
			
				ServerTable.DataSource = _DataSource;
				ServerTable.Delegate = new cServerListTableDelegate(_DataSource);
				ServerTable.ReloadData();
			}
			catch(Exception x)
			{
				NSAlert alert = new NSAlert() {
	                AlertStyle = NSAlertStyle.Critical,
	                InformativeText = "ServerTable Error: " + x.Message,
	                MessageText = "ViewDidLoad Error"
	            };  
	            alert.RunModal ();
			}
			
			// IntForKey returns 0 for a missing key, so the splash page opens at "overview" until
			// "ShowSpash" holds a nonzero value.
			int _iStaySwitch = (int)userDefaults.IntForKey("ShowSpash");
		    if (_iStaySwitch == 0)
		       {
					_AnchorTag = "overview";
					PerformSegue("SplashSegue", this);
		       }
				
			/* Start Update Check */
			cAppUpdateCheck _updateCheck = new cAppUpdateCheck(_sVersion, this);
		}
		
		#region Language Settings
		/// <summary>
		/// Reads the stored culture code; a missing or empty value falls back to en-US.
		/// </summary>
		private void GetLanguageCode()
		{
        	NSUserDefaults _settings = NSUserDefaults.StandardUserDefaults;
        	_sCultureCode = _settings.StringForKey("language");
        	if (_sCultureCode == "" || _sCultureCode == null)
			{
				_sCultureCode = "en-US";
			}
		}
		/// <summary>
		/// Persists the current code so that GetLanguageCode restores it on the next launch.
		/// </summary>
		private void WriteLanguageCode()
		{
			NSUserDefaults.StandardUserDefaults.SetString(_sCultureCode, "language");
		}
		#endregion

		public override NSObject RepresentedObject {
			get {
				return base.RepresentedObject;
			}
			set {
				base.RepresentedObject = value;
			}
		}

		/// <summary>
		/// bRet true shows the update notice in red and reveals btnUpdate; false shows the
		/// up-to-date text in green. SetUIChanges puts the update-notice text back in lblUpdate on
		/// each language change.
		/// </summary>
		internal void UpdateCheckFinished(bool bRet, cVersionInfo ver)
		{
			lblUpdate.Alignment = NSTextAlignment.Center;
			if(bRet)
			{
				lblUpdate.StringValue = rm.GetString("frmMain.0022");
				lblUpdate.TextColor = NSColor.Red;
				btnUpdate.Hidden = false;
			}
			else
			{
				lblUpdate.StringValue = rm.GetString("frmMain.0023");
				lblUpdate.TextColor = NSColor.FromRgb(0, 148, 0);
			}
		}

		/// <summary>
		/// Success is judged by the downloaded file alone: if it is missing or zero-length, the
		/// handler ends with a message in rtb. Otherwise the lines are split into OpenVPN and
		/// ShadowSocks lists, the file is deleted, the ShadowSocks panel is rebuilt, and the
		/// ServerTable rows are compared with the OpenVPN list by name.
		/// </summary>
		private void ServerListDownloadComplete(object sender, AsyncCompletedEventArgs e)
		{
			rtb.TextStorage.Append(new NSAttributedString("Gathering Server Info\n"));
			Boolean _bDeleteServers = false;
			Boolean _bAddServers = false;
			List<string> _servers = new List<string>();
			List<string> _ssservers = new List<string>();
			
			string filename = System.IO.Path.Combine(_tmpPath, "serverlist3.txt");
			if (!File.Exists(filename))
			{
				rtb.TextStorage.Append(new NSAttributedString("Error - Not able to verify servers"));
				return;
			}
			
			FileInfo fileInf = new FileInfo(filename);
			if(fileInf.Length == 0)
			{
				rtb.TextStorage.Append(new NSAttributedString("Error - server list download zero bytes \n"));
				return;
			}
			
			using(StreamReader reader = new StreamReader(filename))
			{
				string line;
				while(( line = reader.ReadLine()) != null)
				{
					// Blank lines and lines starting with # are skipped. The word match is
					// case-sensitive, and a line containing both words goes only to the OpenVPN
					// list.
					if(line != "" && !line.StartsWith("#")){
						if(line.Contains("OpenVPN"))
						{
							_servers.Add(line);
						}else if(line.Contains("ShadowSocks"))
						{
							_ssservers.Add(line);
						}
					}
				}
			} //end streamreader
			
			// A failed delete is reported in rtb but does not stop processing.
			try{File.Delete(filename);}
			catch(Exception ex8){rtb.TextStorage.Append(new NSAttributedString("Error: File Delete " + ex8.Message + "\n"));}
			rtbSS.AutomaticSpellingCorrectionEnabled =false;
			rtbSS.ContinuousSpellCheckingEnabled = false;
			rtbSS.TextStorage.SetString(new NSAttributedString(""));
			
			try{
				cShadowSocskUtils cUtil = new cShadowSocskUtils();
				_json = cUtil.GetShadowSocksUser(txtUsername.StringValue);
				// Only an enabled account refreshes _SSservers and enables btnSSupdate; otherwise
				// the panel shows the not-enabled text and _SSservers keeps its earlier contents.
				if(_json.bEnabled)
				{
					_SSservers.Clear();
					foreach(string s_ss in _ssservers)
					{
						// Each line needs at least four comma-separated fields; a shorter one
						// throws and lands in the catch below, which ends the ShadowSocks section.
						string[] arrServer = s_ss.Split(',');
					
						cServer _server = new cServer (arrServer[0], arrServer[1], arrServer[2], arrServer[3]);
						_SSservers.Add(_server);
					}
					int _iCnt = 0;
					foreach(cServer s2 in _SSservers)
					{
						_iCnt++;
						rtbSS.TextStorage.Append(new NSAttributedString("--------------- " + rm.GetString("frmMain.0013") + " #" + _iCnt.ToString() + " -----------------\n"));
						
						// Every server is listed with the same port, aes-256-cfb and the account
						// username, the same values btnSSupdate_Click writes to the file.
						rtbSS.TextStorage.Append(new NSAttributedString(rm.GetString("frmMain.0025") + " " + s2.sIP + " : " + _json.iPortNum + "\n"));
						rtbSS.TextStorage.Append(new NSAttributedString(rm.GetString("frmMain.0026") + " " + "aes-256-cfb" + "\n"));
						rtbSS.TextStorage.Append(new NSAttributedString(rm.GetString("frmMain.0027") + " " + _json.sUsername + "\n"));
						rtbSS.TextStorage.Append(new NSAttributedString(rm.GetString("frmMain.0028") + " " + s2.sServerName + "\n\n"));
					
					}
					btnSSupdate.Enabled = true;
				}else
				{
					rtbSS.TextStorage.Append(new NSAttributedString(rm.GetString("frmMain.0024") + "\n"));
				}
				
			}catch(Exception exJSON)
			{
				rtb.TextStorage.Append(new NSAttributedString("SS Error; " + exJSON.Message + "\n"));
			}
			
			List<cServer> PSservers = new List<cServer>();
			foreach(string s in _servers)
			{
				// Same four-field rule as above, but outside any try here, so a short OpenVPN line
				// throws out of the handler before the table is compared.
				string[] arrServer = s.Split(',');
				
				cServer _server = new cServer (arrServer[0], arrServer[1], arrServer[2], arrServer[3]);
				PSservers.Add(_server);
			}
			
			// Installed rows carry folder names like "name.tblk" while the list gives bare names,
			// so ".tblk" is appended and both sides are lowercased. Example: the list name
			// "US-East" becomes "us-east.tblk", which matches the folder "US-East.tblk".
			foreach(cServerList s1 in _DataSource.ServerList)
			{
				string sServerName = s1._Server.ToLower();
				bool _bFound = false;
				foreach(cServer s2 in PSservers)
				{
					if((s2.sServerName + ".tblk").ToLower() == sServerName)
					{
						_bFound = true;
						break;
					}
				}
				// The found and not-found labels are the same localized strings used as the dialog
				// button titles below. DeleteOldServers finds stale rows by comparing against that
				// same not-found string.
				if (_bFound)
				{
					s1._Valid = rm.GetString("frmMain.0031");
				}else if(!_bFound)
				{
					s1._Valid = rm.GetString("frmMain.0032");
					_bDeleteServers = true;
				}
							
			}
			
			// Reverse pass: any listed server with no installed .tblk gets a new row, and
			// _bAddServers triggers the download prompt.
			foreach(cServer s1 in PSservers)
			{
				string sServerName = ((s1.sServerName) + ".tblk").ToLower();
				bool _bFound = false;
				foreach(cServerList s2 in _DataSource.ServerList)
				{
					if(s2._Server.ToLower() == sServerName)
					{
						_bFound = true;
						break;
					}
				}
				if(!_bFound)
				{
					_DataSource.ServerList.Add(new cServerList ("New", "Not Installed", s1.sServerName));
					_bAddServers = true;
				}
			}
			ServerTable.ReloadData();
					
			if(_bDeleteServers)
			{
				NSAlert _alert = new NSAlert() {
	                AlertStyle = NSAlertStyle.Warning,
	                InformativeText = rm.GetString("frmMain.0029"),
	                MessageText = rm.GetString("frmMain.0030")
	            };  
	            _alert.AddButton(rm.GetString("frmMain.0031"));
				_alert.AddButton(rm.GetString("frmMain.0032"));
	            var res = _alert.RunModal ();
	            // 1000 is AppKit's return code for the first button, the one titled frmMain.0031.
	            if(res == 1000)
	            {
	            	DeleteOldServers();
	            }
			}
					
			if(_bAddServers)
			{
				NSAlert _alert = new NSAlert() {
				 	AlertStyle = NSAlertStyle.Warning,
				    InformativeText = rm.GetString("frmMain.0033"),
				    MessageText = rm.GetString("frmMain.0034")
				};  
				_alert.AddButton(rm.GetString("frmMain.0031"));
				_alert.AddButton(rm.GetString("frmMain.0032"));
				var res = _alert.RunModal();
				Console.WriteLine(res.ToString());
				// The first button starts repackaging of every row whose _Valid is "New".
				if(res == 1000)
   				 {
	    			DownloadNewServers();
	   			}
			}
		}

		/// <summary>
		/// Collects the names of rows whose _Valid is exactly "New" and hands them, together with
		/// the log view, the username and the table model, to cMacTunnelBlickRepackager.
		/// </summary>
		private void DownloadNewServers()
		{
			List<string> _s = new List<string>();
			foreach(cServerList s in _DataSource.ServerList)
			{
				if(s._Valid == "New")
				{
					_s.Add(s._Server);
				}
			}
			
			cMacTunnelBlickRepackager _cRepackager = new cMacTunnelBlickRepackager(this, _s, rtb, txtUsername.StringValue, _DataSource);
			_cRepackager.Start();
			ServerTable.ReloadData();
		}

		/// <summary>
		/// Matches rows using the current rm, so the rows marked by the sync are found only while
		/// the language is unchanged.
		/// </summary>
		private void DeleteOldServers()
		{
			foreach(cServerList s1 in _DataSource.ServerList)
			{
				if(s1._Valid == rm.GetString("frmMain.0032"))
				{
					if(RemoveConfig(s1._Location, s1._Server))
						s1._Valid = "Removed";
					else
						s1._Valid = "Error";
				}
			}
			ServerTable.ReloadData();
		}

		/// <summary>
		/// Reloads the table, then shows the Desktop path "&lt;username&gt;-Tunnelblick-keys". The
		/// first button opens the help page at "tunnelblick".
		/// </summary>
		public void RefeshTable()
		{
			ServerTable.ReloadData();
			string _sPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/" + txtUsername.StringValue + "-Tunnelblick-keys";
						NSAlert _alert = new NSAlert() {
						                AlertStyle = NSAlertStyle.Informational,
						                InformativeText = rm.GetString("frmMain.0034"),
						                MessageText = rm.GetString("frmMain.0039") + "\n  " + _sPath + "\n" + rm.GetString("frmMain.0040")
						            };  
						            _alert.AddButton("Show Help");
						            _alert.AddButton("Cancel");
						            var res = _alert.RunModal ();
						            if(res == 1000)
						            {
						            	_AnchorTag = "tunnelblick";
						            	PerformSegue("SplashSegue", this);
						            }
		}

		/// <summary>
		/// Maps the row location to a Tunnelblick folder and deletes the named .tblk folder
		/// recursively. Returns true only when the delete succeeds; a missing folder or an
		/// exception returns false with a message in rtb. A location other than Local or Shared
		/// leaves the base empty, so the path becomes "/" plus the name.
		/// </summary>
		private bool RemoveConfig(string sLoc, string sServerName)
		{
			Boolean bRemoved = false;
			string _sLoc = "";
			if(sLoc == "Local"){
				_sLoc = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Library/Application Support/Tunnelblick/Configurations";
			}else if(sLoc == "Shared"){
				_sLoc = "/Library/Application Support/Tunnelblick/Shared";
			}
			_sLoc = _sLoc + "/" + sServerName;
			if(Directory.Exists(_sLoc))
			{
				try{Directory.Delete(_sLoc, true); bRemoved = true;}
				catch(Exception ex4){rtb.TextStorage.Append(new NSAttributedString("Error: File Delete " + ex4.Message + "\n"));return bRemoved;}
				rtb.TextStorage.Append(new NSAttributedString("Tunnelblick configuration file [" + sServerName + "] deleted.\n"));
			}else{
				rtb.TextStorage.Append(new NSAttributedString("Error: File [" + _sLoc + "] not found. \n"));
			}
			
			return bRemoved;
		}

		/// <summary>
		/// Adds one row per .tblk folder, per-user ones first tagged Local, then shared ones tagged
		/// Shared. These location strings are what RemoveConfig and btnRemoveAllServersClick test
		/// for.
		/// </summary>
		private cServerTableDataSource GetExistingVPNServers(cServerTableDataSource dataSource, string sPath)
		{
			
			DirectoryInfo[] _direcories = GetTunnelBlickInstalls(sPath);
			foreach(DirectoryInfo dir in _direcories)
			{
				dataSource.ServerList.Add(new cServerList("", "Local", dir.Name));
			}
			
			sPath = @"/Library/Application Support/Tunnelblick/Shared";
			_direcories = GetTunnelBlickInstalls(sPath);
			foreach(DirectoryInfo dir in _direcories)
			{
				dataSource.ServerList.Add(new cServerList("", "Shared", dir.Name));
			}
			
			return dataSource;
		}

		private DirectoryInfo[] GetTunnelBlickInstalls(string sPath)
		{
			DirectoryInfo di = new DirectoryInfo(sPath);
				
			// Top level only: folders whose names end in .tblk. The call throws when sPath does
			// not exist.
			DirectoryInfo[] directories = di.GetDirectories("*.tblk");
			return directories;	
		}

		partial void btnLoginClick (NSObject sender)
		{
			// bValid is set when either field is empty, and the click then does nothing.
			Boolean bValid = false;
			
			if(txtUsername.StringValue == String.Empty)
			{
				bValid = true;
			}
			if(txtPIN.StringValue == String.Empty)
			{
				bValid = true;
			}
			
			if(bValid)
			{
				return;
			}
		    string _sUsername = txtUsername.StringValue;
			string _sPIN = txtPIN.StringValue;
			
			// Expected PIN: the MD5 hash of the username, then the SHA1 hash of that hash string,
			// cut to its first five characters. Only the entered PIN is lowercased before the
			// comparison.
			string _sResult = cHash.GetHash(_sUsername, cHash.HashType.MD5);
		    _sResult = cHash.GetHash(_sResult, cHash.HashType.SHA1);
		    _sResult = _sResult.Substring(0, 5);
		
		    if (_sPIN.ToLower() == _sResult)
		    {
		    	lblUsername.TextColor = NSColor.LabelColor;
				lblPIN.TextColor = NSColor.LabelColor;
		        // On success, the username and PIN are stored as encrypted JSON under
		        // "credentials", which ViewDidLoad decrypts on the next launch.
		        string str = JsonConvert.SerializeObject(new cUserCredentials(_sUsername, _sPIN));
				string strEncrypted = AESEncryption(str,_sEncryptionKey, true);
		        NSUserDefaults.StandardUserDefaults.SetString(strEncrypted, "credentials");
		        
		        btnReset.Enabled = true;
		        btnLogin.Enabled = false;
		        btnSyncServers.Enabled = true;
		        rtb.TextStorage.Append(new NSAttributedString("Logged in as: " + _sUsername + "\n"));
		    }
		    else
		    {
		       lblUsername.TextColor = NSColor.Red;
				lblPIN.TextColor = NSColor.Red;
				NSAlert _alert = new NSAlert() {
                AlertStyle = NSAlertStyle.Warning,
                InformativeText = rm.GetString("frmMain.0035"),
                MessageText = rm.GetString("frmMain.0036")
	            };  
	            _alert.RunModal ();
		    }
		
		}

		/// <summary>
		/// Builds a new BCEngine over AES on each call, using the shared padding and encoding set
		/// in ViewDidLoad. AESDecryption must use the same key, padding and encoding to read the
		/// result back.
		/// </summary>
		public string AESEncryption(string plain, string key, bool fips)
		{
			BCEngine bce = new BCEngine(new AesEngine(), _encoding);
			bce.SetPadding(_padding);
			return bce.Encrypt(plain, key);
		}

		public string AESDecryption(string cipher, string key, bool fips)
		{
			
			BCEngine bce = new BCEngine(new AesEngine(), _encoding);
			bce.SetPadding(_padding);
			return bce.Decrypt(cipher, key);
		}

		/// <summary>
		/// Clears every row's status so old results are not shown during the download, then fetches
		/// serverlist3.txt from ServerUrl into the temp folder; ServerListDownloadComplete
		/// continues once the download ends. Setting Proxy to null sends the request without a
		/// proxy.
		/// </summary>
		partial void btnSyncServersClick (NSObject sender)
		{
			foreach(cServerList sList in _DataSource.ServerList)
			{
				sList._Valid = "";
			}
			ServerTable.ReloadData();
			
			WebClient client = new WebClient();
			client.Proxy = null;
			client.DownloadFileCompleted += new AsyncCompletedEventHandler(ServerListDownloadComplete);
			
			_tmpPath = System.IO.Path.GetTempPath();
			client.DownloadFileAsync( new Uri(ServerUrl + "/vpnchecker/serverlist3.txt"), System.IO.Path.Combine(_tmpPath, "serverlist3.txt"));
		}

		/// <summary>
		/// The second button (1001) cancels; any other result goes ahead with the removal.
		/// </summary>
		partial void btnRemoveAllServersClick (NSObject sender)
		{
			NSAlert _alert = new NSAlert() {
	                AlertStyle = NSAlertStyle.Warning,
	                MessageText = rm.GetString("frmMain.0041")
	            };  
	            _alert.AddButton(rm.GetString("frmMain.0042"));
	            _alert.AddButton(rm.GetString("frmMain.0043"));
	            var res = _alert.RunModal ();
	            if(res == 1001)
	            {
	            	return;
	            }
			
			Boolean bServersDeleted = false;
			Boolean bServerDeleteError = false;
			int iRemoved = 0; int iNotRemoved = 0;
			// Only rows tagged Local or Shared are deleted; rows with any other location are
			// skipped.
			foreach(cServerList sList in _DataSource.ServerList)
			{
				if(sList._Location == "Local" || sList._Location == "Shared")
				{
					if(RemoveConfig(sList._Location, sList._Server))
					{
						bServersDeleted = true;
						iRemoved++;
						sList._Valid = "Removed";
					}
					else
					{
						bServerDeleteError = true;
						iNotRemoved++;
						sList._Valid = "Error";
					}
				}
			}
			// The table is then replaced with an empty model, so the Removed and Error marks set
			// above are not shown; ViewDidLoad re-scans the folders on the next launch.
			_DataSource = new cServerTableDataSource(); 
			ServerTable.DataSource = _DataSource;
			ServerTable.Delegate = new cServerListTableDelegate(_DataSource);
			ServerTable.ReloadData();
			
			// Each of three outcomes gets one alert; with no Local or Shared rows both flags stay
			// false and no alert appears. Example: 3 removed and 1 failed gives the mixed alert
			// "[3] … 1 …".
			if(bServersDeleted == true && bServerDeleteError == false)
			{
				NSAlert alert = new NSAlert() {
	                AlertStyle = NSAlertStyle.Informational,
	                InformativeText = "[" + iRemoved.ToString() + "] " + rm.GetString("frmMain.0015"),
	                MessageText = rm.GetString("frmMain.0016")
	            };  
	            alert.RunModal ();
			}
			else if(bServersDeleted == false && bServerDeleteError == true)
			{
				NSAlert alert = new NSAlert() {
	                AlertStyle = NSAlertStyle.Warning,
	                InformativeText = "[" + iNotRemoved.ToString() + "] " + rm.GetString("frmMain.0017"),
	                MessageText = rm.GetString("frmMain.0018")
	            };  
	            alert.RunModal ();
			}else if(bServersDeleted == true && bServerDeleteError == true)
			{
				NSAlert alert = new NSAlert() {
                AlertStyle = NSAlertStyle.Warning,
                InformativeText = "[" + iRemoved.ToString() + "] " + rm.GetString("frmMain.0019") + iNotRemoved.ToString() + " " + rm.GetString("frmMain.0020"),
                MessageText = rm.GetString("frmMain.0021")
	            };  
	            alert.RunModal ();
			}
			
		}

		/// <summary>
		/// Writes an empty string rather than removing the key, which ViewDidLoad treats as logged
		/// out.
		/// </summary>
		partial void btnReset_Click (NSObject sender)
		{
			txtPIN.StringValue = "";
			txtUsername.StringValue = "";
			btnReset.Enabled = false;
			btnLogin.Enabled = true;
			btnSyncServers.Enabled = false;
			NSUserDefaults.StandardUserDefaults.SetString("", "credentials");
			rtb.TextStorage.Append(new NSAttributedString("Resetting user information \n"));
		}
		/// <summary>
		/// Each language button stores its culture code and re-runs GlobalizeApp, so the labels
		/// change at once.
		/// </summary>
		partial void btnEnUs_Click (NSObject sender)
		{
			_sCultureCode = "en-US";
			WriteLanguageCode();
			GlobalizeApp();
		}
		partial void btnRuRu_Click (NSObject sender)
		{
			_sCultureCode = "ru-RU";
			WriteLanguageCode();
			GlobalizeApp();
		}
		partial void btnCnZh_Click (NSObject sender)
		{
			_sCultureCode = "zh-CN";
			WriteLanguageCode();
			GlobalizeApp();
		}
		partial void btnUpdate_Click (NSObject sender)
		{
			NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ServerUrl + "/wp/downloads/"));
		}
		
		/// <summary>
		/// Builds a ShadowSocks client configuration with one entry per server from the last sync,
		/// each using the account port, aes-256-cfb and the username as password, with local port
		/// 1080. Writes it to the Desktop as "&lt;username&gt;_ssimport.json", overwriting any
		/// earlier file, then opens the help page at "shadowsocks".
		/// </summary>
		partial void btnSSupdate_Click (NSObject sender)
		{
			cGenerateSSjson c = new cGenerateSSjson();
			c.Random = false;
			c.AuthPass = null;
			c.UseOnlinePac = false;
			c.Ttl = 0;
			c.Global = true;
			c.ReconnectTimes = 3;
			c.Index = 0;
			c.ProxyType = 0;
			c.ProxyHost = null;
			c.AuthUser = null;
			c.ProxyAuthPass = null;
			c.IsDefault = false;
			c.PacUrl = null;
			c.ProxyPort = 0;
			c.RandomAlgorithm = 0;
			c.ProxyEnable = false;
			c.Enabled = true;
			c.Autoban = false;
			c.ProxyAuthPass = null;
			c.ShareOverLan = false;
			c.LocalPort = 1080;
			
			List<Config> _cfgs = new List<Config>();			
			foreach(cServer s in _SSservers)
			{
				Config _cfg = new Config();
				_cfg.Remarks = s.sServerName;
				_cfg.Server = s.sIP;
				_cfg.ServerPort = _json.iPortNum;
				_cfg.Method = "aes-256-cfb";
				_cfg.Password = _json.sUsername;
				_cfg.TcpOverUdp = false;
				_cfg.UdpOverTcp = false;
				_cfg.Enable = true;
				_cfgs.Add(_cfg);
			}
			c.Configs = _cfgs;
			
			string _sJSON = Serialize.ToJson(c);
			System.IO.File.WriteAllText(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
			_json.sUsername + "_ssimport.json"),_sJSON);
			_AnchorTag = "shadowsocks";
			PerformSegue("SplashSegue", this);
		}
		partial void btnHelp_Click(NSObject sender)
		{
			_AnchorTag = "using";
			PerformSegue("SplashSegue", this);
		}
		#region Language and Globalization Functions
		/// <summary>
		/// Order matters: the thread culture is set first because rm.GetString without a culture
		/// argument uses CurrentUICulture, and SetUIChanges then needs rm to exist.
		/// </summary>
		private void GlobalizeApp()
		{
			SetCulture();
			SetResource();
			SetUIChanges();
		}
		private void SetCulture()
		{
		
		    // Create an instance of the selected culture info
		    var culture = new CultureInfo(_sCultureCode);
		
		    // Set up the thread to use the selected culture info.
		    Thread.CurrentThread.CurrentCulture = culture;
		    Thread.CurrentThread.CurrentUICulture = culture;
		}
		private void SetResource()
		{
			// File-based lookup of the VPN_Sync resource files in the bundle's Resources folder,
			// falling back to the neutral file when no culture-specific file exists.
			rm = ResourceManager.CreateFileBasedResourceManager("VPN_Sync", strResourcesPath, null);
		}
		private void SetUIChanges()
		{
			// A missing resource only resets _sCultureCode to en-US; the thread culture, the
			// stored code and any labels already set keep their values. Any other exception is
			// logged and rethrown.
			try
			{
				lblUsername.StringValue = rm.GetString("frmMain.0001");
				lblPIN.StringValue = rm.GetString("frmMain.0002");
				lblUpdate.StringValue = rm.GetString("frmMain.0022");
				lblSSheader.StringValue = rm.GetString("frmMain.0014");

				btnLogin.Title = rm.GetString("frmMain.0003");
				btnReset.Title = rm.GetString("frmMain.0004");
				btnUpdate.Title = rm.GetString("frmMain.0009");
				btnSyncServers.Title = rm.GetString("frmMain.0006");
				btnRemoveAllServers.Title = rm.GetString("frmMain.0007");
				boxServers.Title = rm.GetString("frmMain.0005");
				boxLanguage.Title = rm.GetString("frmMain.0037");
				boxUserInfo.Title = rm.GetString("frmMain.0000");
				btnSSupdate.Title = rm.GetString("frmMain.0038");
				gridOpenVPN.StringValue = rm.GetString("frmMain.0010");
			}
			catch(MissingManifestResourceException ex)
			{
				Console.WriteLine(ex.Message);
				_sCultureCode = "en-US";
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				throw;
			}
		}
		#endregion
		
		/// <summary>
		/// For the splash segue, gives the destination the culture code, the help section in
		/// _AnchorTag and this controller.
		/// </summary>
		public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
		{
			
			base.PrepareForSegue(segue, sender);
			string ident = segue.Identifier;
			
			if(ident == "SplashSegue")
			{
				SplashController sp = segue.DestinationController as SplashController;
				sp.SetLanguage = _sCultureCode;
				sp.SetAnchorTag = _AnchorTag;
				sp.Presentor = this;
			}
			
		}
	}
}
