using Foundation;

namespace VPN_Sync_Mac
{
	partial class MainViewController
	{
		[Outlet]
		AppKit.NSBox boxLanguage { get; set; }

		[Outlet]
		AppKit.NSBox boxServers { get; set; }

		[Outlet]
		AppKit.NSBox boxUserInfo { get; set; }

		[Outlet]
		AppKit.NSButton btnHelp { get; set; }

		[Outlet]
		AppKit.NSButton btnLogin { get; set; }

		[Outlet]
		AppKit.NSButton btnRemoveAllServers { get; set; }

		[Outlet]
		AppKit.NSButton btnReset { get; set; }

		[Outlet]
		AppKit.NSButton btnSSupdate { get; set; }

		[Outlet]
		AppKit.NSButton btnSyncServers { get; set; }

		[Outlet]
		AppKit.NSButton btnUpdate { get; set; }

		[Outlet]
		AppKit.NSTableColumn cellLocation { get; set; }

		[Outlet]
		AppKit.NSTableColumn cellServer { get; set; }

		[Outlet]
		AppKit.NSTableColumn cellValid { get; set; }

		[Outlet]
		AppKit.NSTextField gridOpenVPN { get; set; }

		[Outlet]
		AppKit.NSTableView gridOpenVPNtable { get; set; }

		[Outlet]
		AppKit.NSTextField lblPIN { get; set; }

		[Outlet]
		AppKit.NSTextField lblSSheader { get; set; }

		[Outlet]
		AppKit.NSTextField lblUpdate { get; set; }

		[Outlet]
		AppKit.NSTextField lblUsername { get; set; }

		[Outlet]
		AppKit.NSTextField lblVersion { get; set; }

		[Outlet]
		AppKit.NSTableColumn Location { get; set; }

		[Outlet]
		AppKit.NSTextView rtb { get; set; }

		[Outlet]
		AppKit.NSTextView rtbSS { get; set; }

		[Outlet]
		AppKit.NSTableColumn Server { get; set; }

		[Outlet]
		AppKit.NSTableView ServerTable { get; set; }

		[Outlet]
		AppKit.NSTableHeaderView tblViewHeader { get; set; }

		[Outlet]
		AppKit.NSSecureTextField txtPIN { get; set; }

		[Outlet]
		AppKit.NSTextField txtUsername { get; set; }

		[Outlet]
		AppKit.NSTableColumn Valid { get; set; }

		[Action ("btnCnZh_Click:")]
		partial void btnCnZh_Click (Foundation.NSObject sender);

		[Action ("btnEnUs_Click:")]
		partial void btnEnUs_Click (Foundation.NSObject sender);

		[Action ("btnHelp_Click:")]
		partial void btnHelp_Click (Foundation.NSObject sender);

		[Action ("btnLoginClick:")]
		partial void btnLoginClick (Foundation.NSObject sender);

		[Action ("btnRemoveAllServersClick:")]
		partial void btnRemoveAllServersClick (Foundation.NSObject sender);

		[Action ("btnReset_Click:")]
		partial void btnReset_Click (Foundation.NSObject sender);

		[Action ("btnRuRu_Click:")]
		partial void btnRuRu_Click (Foundation.NSObject sender);

		[Action ("btnSSupdate_Click:")]
		partial void btnSSupdate_Click (Foundation.NSObject sender);

		[Action ("btnSyncServersClick:")]
		partial void btnSyncServersClick (Foundation.NSObject sender);

		[Action ("btnUpdate_Click:")]
		partial void btnUpdate_Click (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (btnHelp != null) {
				btnHelp.Dispose ();
				btnHelp = null;
			}

			if (boxLanguage != null) {
				boxLanguage.Dispose ();
				boxLanguage = null;
			}

			if (boxServers != null) {
				boxServers.Dispose ();
				boxServers = null;
			}

			if (boxUserInfo != null) {
				boxUserInfo.Dispose ();
				boxUserInfo = null;
			}

			if (btnLogin != null) {
				btnLogin.Dispose ();
				btnLogin = null;
			}

			if (btnRemoveAllServers != null) {
				btnRemoveAllServers.Dispose ();
				btnRemoveAllServers = null;
			}

			if (btnReset != null) {
				btnReset.Dispose ();
				btnReset = null;
			}

			if (btnSSupdate != null) {
				btnSSupdate.Dispose ();
				btnSSupdate = null;
			}

			if (btnSyncServers != null) {
				btnSyncServers.Dispose ();
				btnSyncServers = null;
			}

			if (btnUpdate != null) {
				btnUpdate.Dispose ();
				btnUpdate = null;
			}

			if (cellLocation != null) {
				cellLocation.Dispose ();
				cellLocation = null;
			}

			if (cellServer != null) {
				cellServer.Dispose ();
				cellServer = null;
			}

			if (cellValid != null) {
				cellValid.Dispose ();
				cellValid = null;
			}

			if (gridOpenVPN != null) {
				gridOpenVPN.Dispose ();
				gridOpenVPN = null;
			}

			if (gridOpenVPNtable != null) {
				gridOpenVPNtable.Dispose ();
				gridOpenVPNtable = null;
			}

			if (lblPIN != null) {
				lblPIN.Dispose ();
				lblPIN = null;
			}

			if (lblSSheader != null) {
				lblSSheader.Dispose ();
				lblSSheader = null;
			}

			if (lblUpdate != null) {
				lblUpdate.Dispose ();
				lblUpdate = null;
			}

			if (lblUsername != null) {
				lblUsername.Dispose ();
				lblUsername = null;
			}

			if (lblVersion != null) {
				lblVersion.Dispose ();
				lblVersion = null;
			}

			if (Location != null) {
				Location.Dispose ();
				Location = null;
			}

			if (rtb != null) {
				rtb.Dispose ();
				rtb = null;
			}

			if (rtbSS != null) {
				rtbSS.Dispose ();
				rtbSS = null;
			}

			if (Server != null) {
				Server.Dispose ();
				Server = null;
			}

			if (ServerTable != null) {
				ServerTable.Dispose ();
				ServerTable = null;
			}

			if (tblViewHeader != null) {
				tblViewHeader.Dispose ();
				tblViewHeader = null;
			}

			if (txtPIN != null) {
				txtPIN.Dispose ();
				txtPIN = null;
			}

			if (txtUsername != null) {
				txtUsername.Dispose ();
				txtUsername = null;
			}

			if (Valid != null) {
				Valid.Dispose ();
				Valid = null;
			}
		}
	}
}
