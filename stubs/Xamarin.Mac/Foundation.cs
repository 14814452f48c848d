// Stand-in for Xamarin.Mac's Foundation: only the members that VPN_Sync_Mac calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public string Name { get; }
	}

	public class OutletAttribute : Attribute { }

	public class ActionAttribute : Attribute
	{
		public ActionAttribute (string selector) { Selector = selector; }
		public string Selector { get; }
	}

	public class NSObject : IDisposable
	{
		public NSObject () { }
		public NSObject (IntPtr handle) { }
		/// <summary>
		/// Does nothing, whereas Xamarin.Mac releases the native object.
		/// </summary>
		public void Dispose () { }
	}

	public class NSNotification : NSObject { }

	public class NSString : NSObject
	{
		private string _sValue;
		public NSString (string value) { _sValue = value; }
		public override string ToString () => _sValue;
	}

	public class NSUrl : NSObject
	{
		public NSUrl (string url) { AbsoluteString = url; }
		public string AbsoluteString { get; }
	}

	public class NSAttributedString : NSObject
	{
		public NSAttributedString (string value) { Value = value; }
		public string Value { get; }
	}

	public class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle ();
		public string BundlePath => AppDomain.CurrentDomain.BaseDirectory.TrimEnd ('/');

		// Info.plist: each <key> is followed by its value.
		public NSObject ObjectForInfoDictionary (string key)
		{
			XElement e = XDocument.Load (BundlePath + "/Info.plist").Descendants ("key").First (k => k.Value == key);
			// A missing key throws here, whereas Xamarin.Mac returns null.
			return new NSString (((XElement)e.NextNode).Value);
		}
	}

	// Keeps key=value lines in $HOME/Library/Preferences, so that they last from one start to the next.
	public class NSUserDefaults : NSObject
	{
		public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults ();

		private string sPath => Environment.GetFolderPath (Environment.SpecialFolder.Personal) + "/Library/Preferences/"
			+ NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleIdentifier") + ".defaults";

		private Dictionary<string, string> Load ()
		{
			var d = new Dictionary<string, string> ();
			if (File.Exists (sPath))
				foreach (string s in File.ReadAllLines (sPath))
					d [s.Substring (0, s.IndexOf ('='))] = s.Substring (s.IndexOf ('=') + 1);
			return d;
		}

		public string StringForKey (string key) => Load ().TryGetValue (key, out string s) ? s : null;

		public nint IntForKey (string key) => int.TryParse (StringForKey (key), out int i) ? i : 0;

		public void SetString (string value, string key)
		{
			var d = Load ();
			d [key] = value;
			Directory.CreateDirectory (Path.GetDirectoryName (sPath));
			File.WriteAllLines (sPath, d.Select (p => p.Key + "=" + p.Value));
		}

		public void SetInt (nint value, string key) => SetString (value.ToString (), key);
	}
}
