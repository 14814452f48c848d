/*
 * Shows a bundled help page in a web view. The presenting controller sets the language, the anchor
 * and itself before the view loads. Close dismisses through that presenter, and the other button
 * stores ShowSpash as 1 in the user defaults without closing the view.
 */
using System;

using AppKit;
using Foundation;
using WebKit;

namespace VPN_Sync_Mac
{
	[Register ("SplashController")]
	public class SplashController : NSViewController
	{
		public string SetLanguage { get; set; }
		public string SetAnchorTag { get; set; }
		public NSViewController Presentor { get; set; }

		[Outlet]
		WebView webView { get; set; }

		public SplashController (IntPtr handle) : base (handle)
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			webView.MainFrameUrl = "file://" + NSBundle.MainBundle.BundlePath + "/Resources/help." + SetLanguage + ".html#" + SetAnchorTag;
		}

		[Action ("btnClose_Click:")]
		void btnClose_Click (NSObject sender)
		{
			Presentor.DismissViewController (this);
		}

		[Action ("btnDontShow_Click:")]
		void btnDontShow_Click (NSObject sender)
		{
			NSUserDefaults.StandardUserDefaults.SetInt (1, "ShowSpash");
		}
	}
}
