/*
 * Models the ShadowSocks client configuration as public fields, one Config per server, and turns
 * it into indented JSON through the ToJson extension.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace VPN_Sync_Mac.ShadowSocks
{
	// The gui-config.json layout that ShadowSocks clients import.
	public class cGenerateSSjson
	{
		public List<Config> Configs;
		public int Index;
		public bool Random;
		public bool Global;
		public bool Enabled;
		public bool ShareOverLan;
		public bool IsDefault;
		public int LocalPort;
		public string PacUrl;
		public bool UseOnlinePac;
		public int ReconnectTimes;
		public int RandomAlgorithm;
		[JsonProperty ("TTL")]
		public int Ttl;
		public bool ProxyEnable;
		public int ProxyType;
		public string ProxyHost;
		public int ProxyPort;
		public string ProxyAuthPass;
		public string AuthUser;
		public string AuthPass;
		public bool Autoban;
	}

	public class Config
	{
		public string Remarks;
		public string Server;
		[JsonProperty ("server_port")]
		public int ServerPort;
		public string Password;
		public string Method;
		[JsonProperty ("tcp_over_udp")]
		public bool TcpOverUdp;
		[JsonProperty ("udp_over_tcp")]
		public bool UdpOverTcp;
		public bool Enable;
	}

	public static class Serialize
	{
		/// <summary>
		/// Keys come out in camel case, so LocalPort becomes localPort and Remarks becomes remarks.
		/// Names fixed by JsonProperty, such as TTL and server_port, stay as written, because the
		/// naming strategy leaves specified names alone by default.
		/// </summary>
		public static string ToJson (this cGenerateSSjson self)
		{
			return JsonConvert.SerializeObject (self, Formatting.Indented, new JsonSerializerSettings {
				ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy () }
			});
		}
	}
}
