/*
 * Pairs a username with a PIN; both can be changed after construction.
 */
namespace VPN_Sync_Mac.Utilities
{
	public class cUserCredentials
	{
		public string Username { get; set; }
		public string PIN { get; set; }

		public cUserCredentials (string username, string pin)
		{
			Username = username;
			PIN = pin;
		}
	}
}
