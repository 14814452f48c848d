/*
 * Reads the app's short version string from the main bundle's Info.plist.
 */
using Foundation;

namespace VPN_Sync_Mac.Utilities
{
	public static class cAppVersionInfo
	{
		public static string AppVersion
		{
			get { return NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleShortVersionString").ToString (); }
		}
	}
}
