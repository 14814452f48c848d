using System.Net;

using Newtonsoft.Json;

namespace VPN_Sync_Mac.ShadowSocks
{
	public class cShadowSocksJSON
	{
		public bool bEnabled;
		public int iPortNum;
		public string sUsername;
	}

	public class cShadowSocskUtils
	{
		// Throws where the user has no ShadowSocks account on the server.
		public cShadowSocksJSON GetShadowSocksUser (string sUsername)
		{
			WebClient client = new WebClient ();
			client.Proxy = null;
			return JsonConvert.DeserializeObject<cShadowSocksJSON> (client.DownloadString (MainViewController.ServerUrl + "/vpnchecker/ss/" + sUsername + ".json"));
		}
	}
}
