/*
 * Registers the application delegate, which does nothing once launching finishes.
 */
using AppKit;
using Foundation;

namespace VPN_Sync_Mac
{
	[Register ("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		public override void DidFinishLaunching (NSNotification notification)
		{
		}
	}
}
