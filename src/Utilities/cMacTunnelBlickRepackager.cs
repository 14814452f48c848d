/*
 * Downloads the OpenVPN file for each table row whose server is in the given list, into one folder
 * per server on the desktop. It logs each result in the text view and sets the row's status, then
 * asks the controller to redraw the table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

using AppKit;
using Foundation;

namespace VPN_Sync_Mac.Utilities
{
	// Writes a Tunnelblick package, SERVER.tblk, for each new server into ~/Desktop/USERNAME-Tunnelblick-keys.
	public class cMacTunnelBlickRepackager
	{
		private MainViewController _controller;
		private List<string> _servers;
		private NSTextView _rtb;
		private string _sUsername;
		private cServerTableDataSource _DataSource;

		public cMacTunnelBlickRepackager (MainViewController controller, List<string> servers, NSTextView rtb, string sUsername, cServerTableDataSource dataSource)
		{
			_controller = controller;
			_servers = servers;
			_rtb = rtb;
			_sUsername = sUsername;
			_DataSource = dataSource;
		}

		public void Start ()
		{
			string _sPath = Environment.GetFolderPath (Environment.SpecialFolder.Desktop) + "/" + _sUsername + "-Tunnelblick-keys";
			WebClient client = new WebClient ();
			client.Proxy = null;
			// Rows are handled in the table's order, and listed servers that have no row are
			// skipped. A failed download marks only that row Error and moves on to the next.
			foreach (cServerList s in _DataSource.ServerList)
			{
				if (!_servers.Contains (s._Server))
					continue;
				try
				{
					string _sTblk = _sPath + "/" + s._Server + ".tblk";
					Directory.CreateDirectory (_sTblk);
					// For alice and Delta this writes
					// ~/Desktop/alice-Tunnelblick-keys/Delta.tblk/Delta.ovpn.
					client.DownloadFile (MainViewController.ServerUrl + "/vpnchecker/configs/" + s._Server + ".ovpn", _sTblk + "/" + s._Server + ".ovpn");
					_rtb.TextStorage.Append (new NSAttributedString ("Tunnelblick configuration [" + s._Server + ".tblk] created.\n"));
					s._Valid = "Created";
				}
				catch (Exception ex)
				{
					_rtb.TextStorage.Append (new NSAttributedString ("Error: " + s._Server + " " + ex.Message + "\n"));
					s._Valid = "Error";
				}
			}
			_controller.RefeshTable ();
		}
	}
}
