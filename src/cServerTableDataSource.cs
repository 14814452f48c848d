/*
 * Feeds the server table. The data source reports how many rows ServerList holds, and the
 * delegate, given that same data source, builds a text field for each cell from the row's status,
 * location or server name. Changes to the list therefore show the next time the table asks.
 */
using System;
using System.Collections.Generic;

using AppKit;

namespace VPN_Sync_Mac
{
	public class cServerList
	{
		public string _Valid;
		public string _Location;
		public string _Server;

		public cServerList (string valid, string location, string server)
		{
			_Valid = valid;
			_Location = location;
			_Server = server;
		}
	}

	public class cServerTableDataSource : NSTableViewDataSource
	{
		public List<cServerList> ServerList = new List<cServerList> ();

		public override nint GetRowCount (NSTableView tableView)
		{
			return ServerList.Count;
		}
	}

	public class cServerListTableDelegate : NSTableViewDelegate
	{
		private cServerTableDataSource _DataSource;

		public cServerListTableDelegate (cServerTableDataSource dataSource)
		{
			_DataSource = dataSource;
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			cServerList s = _DataSource.ServerList [(int)row];
			switch (tableColumn.Identifier) {
			case "Valid":
				return new NSTextField { StringValue = s._Valid };
			case "Location":
				return new NSTextField { StringValue = s._Location };
			// Any column identifier other than Valid or Location shows the server name.
			default:
				return new NSTextField { StringValue = s._Server };
			}
		}
	}
}
