namespace VPN_Sync_Mac.Utilities
{
	// A line of the server list: name, address, and two fields that name its type.
	public class cServer
	{
		public string sServerName;
		public string sIP;

		public cServer (string serverName, string ip, string type, string location)
		{
			sServerName = serverName;
			sIP = ip;
		}
	}
}
