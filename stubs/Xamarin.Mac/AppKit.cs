// Stand-in for Xamarin.Mac's AppKit: Cocoa does not run here. NSApplication.Main loads the storyboard,
// shows the front screen in a terminal and reads commands: show, type OUTLET TEXT, click NAME, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	public enum NSAlertStyle { Warning, Informational, Critical }

	public enum NSTextAlignment { Left, Right, Center }

	public class NSColor : NSObject
	{
		private string _sName;
		private NSColor (string name) { _sName = name; }
		public static NSColor Red => new NSColor ("red");
		public static NSColor LabelColor => new NSColor ("label");
		public static NSColor FromRgb (int red, int green, int blue) => new NSColor ($"rgb({red},{green},{blue})");
		public override string ToString () => _sName;
	}

	public class NSView : NSObject
	{
		internal string _sName;
		public bool Hidden { get; set; }
	}

	public class NSControl : NSView
	{
		public bool Enabled { get; set; } = true;
		internal event EventHandler Activated;
		internal void Click () => Activated?.Invoke (this, EventArgs.Empty);
	}

	public class NSTextField : NSControl
	{
		public string StringValue { get; set; } = "";
		public NSColor TextColor { get; set; }
		public NSTextAlignment Alignment { get; set; }
	}

	public class NSSecureTextField : NSTextField { }

	public class NSButton : NSControl
	{
		public string Title { get; set; } = "";
	}

	public class NSBox : NSView
	{
		public string Title { get; set; } = "";
	}

	public class NSTextStorage : NSObject
	{
		internal StringBuilder _sbText = new StringBuilder ();
		/// <summary>
		/// Keeps only the plain text, whereas AppKit's text storage also keeps the attributes.
		/// </summary>
		public void Append (NSAttributedString s) => _sbText.Append (s.Value);
		public void SetString (NSAttributedString s) => _sbText.Clear ().Append (s.Value);
	}

	public class NSTextView : NSView
	{
		public NSTextStorage TextStorage { get; } = new NSTextStorage ();
		public bool AutomaticSpellingCorrectionEnabled { get; set; }
		public bool ContinuousSpellCheckingEnabled { get; set; }
	}

	public class NSTableColumn : NSObject
	{
		public string Identifier { get; set; }
		public string Title { get; set; }
	}

	public class NSTableHeaderView : NSView { }

	public class NSTableView : NSControl
	{
		internal List<NSTableColumn> _Columns = new List<NSTableColumn> ();
		public NSTableViewDataSource DataSource { get; set; }
		public NSTableViewDelegate Delegate { get; set; }
		/// <summary>
		/// Does nothing here, unlike AppKit, which reloads the rows; Show asks the data source
		/// afresh each time instead.
		/// </summary>
		public void ReloadData () { }
	}

	public class NSTableViewDataSource : NSObject
	{
		public virtual nint GetRowCount (NSTableView tableView) => 0;
	}

	public class NSTableViewDelegate : NSObject
	{
		public virtual NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
	}

	public class NSAlert : NSObject
	{
		private List<string> _Buttons = new List<string> ();
		public NSAlertStyle AlertStyle { get; set; }
		public string MessageText { get; set; }
		public string InformativeText { get; set; }
		public void AddButton (string title) => _Buttons.Add (title);

		// The next line answers: 1 gives 1000 (the first button), 2 gives 1001.
		public nint RunModal ()
		{
			if (_Buttons.Count == 0)
				_Buttons.Add ("OK");
			Console.WriteLine ($"[{AlertStyle} alert] {MessageText}\n{InformativeText}");
			for (int i = 0; i < _Buttons.Count; i++)
				Console.WriteLine ($"  {i + 1}. {_Buttons [i]}");
			// Any answer that is not a listed number gives 1000, the first button, whereas AppKit
			// waits for a click in a modal dialog.
			return int.TryParse (Console.ReadLine (), out int n) && n >= 1 && n <= _Buttons.Count ? 999 + n : 1000;
		}
	}

	public class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace ();

		public bool OpenUrl (NSUrl url)
		{
			// Only prints the address and reports success, whereas AppKit hands the URL to the
			// default application.
			Console.WriteLine ("Opening " + url.AbsoluteString);
			return true;
		}
	}

	public class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching (NSNotification notification) { }
	}

	public class NSStoryboardSegue : NSObject
	{
		public string Identifier { get; internal set; }
		public NSObject DestinationController { get; internal set; }
	}

	public class NSViewController : NSObject
	{
		internal List<NSView> _Views = new List<NSView> ();
		internal Dictionary<string, string> _Segues = new Dictionary<string, string> ();
		internal bool _bLoaded;

		/// <summary>
		/// The handle is ignored here; in Xamarin.Mac it wraps the native object.
		/// </summary>
		public NSViewController (IntPtr handle) { }
		public NSStoryboard Storyboard { get; internal set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual void ViewDidLoad () { }
		public virtual void PrepareForSegue (NSStoryboardSegue segue, NSObject sender) { }

		public void PerformSegue (string identifier, NSObject sender)
		{
			var dest = (NSViewController)Storyboard.Instantiate (_Segues [identifier]);
			PrepareForSegue (new NSStoryboardSegue { Identifier = identifier, DestinationController = dest }, sender);
			NSApplication.Present (dest);
		}

		public void DismissViewController (NSViewController viewController) => NSApplication._Screens.Remove (viewController);
	}

	public class NSStoryboard : NSObject
	{
		private XDocument _doc;

		/// <summary>
		/// Reads the storyboard's XML source from beside the program, whereas AppKit loads the
		/// compiled storyboard from the bundle's resources.
		/// </summary>
		public static NSStoryboard FromName (string name, NSBundle storyboardBundleOrNil)
			=> new NSStoryboard { _doc = XDocument.Load (NSBundle.MainBundle.BundlePath + "/" + name + ".storyboard") };

		public NSObject InstantiateInitialController () => Instantiate ((string)_doc.Root.Attribute ("initialViewController"));

		private XElement Element (string id) => _doc.Descendants ().First (e => (string)e.Attribute ("id") == id);

		internal static Type FindType (string name) => Assembly.GetEntryAssembly ().GetTypes ()
			.First (t => t.GetCustomAttribute<RegisterAttribute> ()?.Name == name);

		internal NSApplicationDelegate InstantiateDelegate ()
		{
			XElement outlet = _doc.Descendants ("application").Descendants ("outlet").First (o => (string)o.Attribute ("property") == "delegate");
			return (NSApplicationDelegate)Activator.CreateInstance (FindType ((string)Element ((string)outlet.Attribute ("destination")).Attribute ("customClass")));
		}

		// A title, state or text stands on the element or on its cell.
		private static string Attr (XElement e, string name)
			=> (string)e.Attribute (name) ?? e.Elements ().Select (c => (string)c.Attribute (name)).FirstOrDefault (s => s != null);

		internal NSObject Instantiate (string id)
		{
			XElement scene = Element (id);
			if (scene.Name == "windowController")
				return Instantiate ((string)scene.Descendants ("segue").First (s => (string)s.Attribute ("kind") == "relationship").Attribute ("destination"));
			var vc = (NSViewController)Activator.CreateInstance (FindType ((string)scene.Attribute ("customClass")), IntPtr.Zero);
			vc.Storyboard = this;
			var objects = new Dictionary<string, NSObject> { [id] = vc };
			foreach (XElement e in scene.Descendants ()) {
				NSObject o = null;
				switch (e.Name.LocalName) {
				case "button": o = new NSButton { Title = Attr (e, "title") ?? "" }; break;
				case "textField": o = new NSTextField { StringValue = Attr (e, "title") ?? "" }; break;
				case "secureTextField": o = new NSSecureTextField (); break;
				case "textView": o = new NSTextView (); break;
				case "box": o = new NSBox { Title = Attr (e, "title") ?? "" }; break;
				case "tableView": o = new NSTableView (); break;
				case "tableHeaderView": o = new NSTableHeaderView (); break;
				case "webView": o = new WebKit.WebView (); break;
				case "tableColumn":
					o = new NSTableColumn { Identifier = (string)e.Attribute ("identifier"), Title = Attr (e, "title") };
					((NSTableView)objects [(string)e.Ancestors ("tableView").First ().Attribute ("id")])._Columns.Add ((NSTableColumn)o);
					break;
				case "segue":
					vc._Segues [(string)e.Attribute ("identifier")] = (string)e.Attribute ("destination");
					break;
				}
				if (o is NSView v) {
					v._sName = (o as NSButton)?.Title ?? e.Name.LocalName;
					v.Hidden = Attr (e, "hidden") == "YES";
					if (v is NSControl c)
						c.Enabled = Attr (e, "enabled") != "NO";
					vc._Views.Add (v);
				}
				if (o != null)
					objects [(string)e.Attribute ("id")] = o;
			}
			foreach (XElement e in scene.Descendants ("outlet")) {
				NSObject o = objects [(string)e.Attribute ("destination")];
				string sName = (string)e.Attribute ("property");
				vc.GetType ().GetProperty (sName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (vc, o);
				if (o is NSView v)
					v._sName = sName;
			}
			foreach (XElement e in scene.Descendants ("action")) {
				var c = (NSControl)objects [(string)e.Parent.Parent.Attribute ("id")];
				MethodInfo m = vc.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.First (x => x.GetCustomAttribute<ActionAttribute> ()?.Selector == (string)e.Attribute ("selector"));
				c.Activated += (s, a) => m.Invoke (vc, new object [] { c });
			}
			return vc;
		}
	}

	public class NSApplication : NSObject
	{
		internal static List<NSViewController> _Screens = new List<NSViewController> ();

		/// <summary>
		/// Does nothing, whereas Xamarin.Mac's Init sets up the native runtime.
		/// </summary>
		public static void Init () { }

		internal static void Present (NSViewController vc)
		{
			_Screens.Add (vc);
			if (!vc._bLoaded) {
				vc._bLoaded = true;
				vc.ViewDidLoad ();
			}
		}

		/// <summary>
		/// Returns on quit or at end of input, whereas AppKit's NSApplication.Main runs until the
		/// app terminates.
		/// </summary>
		public static void Main (string [] args)
		{
			var loop = new cMainLoop ();
			SynchronizationContext.SetSynchronizationContext (loop);
			NSStoryboard sb = NSStoryboard.FromName (NSBundle.MainBundle.ObjectForInfoDictionary ("NSMainStoryboardFile").ToString (), null);
			NSApplicationDelegate del = sb.InstantiateDelegate ();
			Present ((NSViewController)sb.InstantiateInitialController ());
			del.DidFinishLaunching (new NSNotification ());
			string sLine;
			while ((sLine = loop.NextCommand ()) != null && sLine != "quit") {
				string [] a = (sLine + " ").Split (new [] { ' ' }, 2);
				string sArg = a [1].Trim ();
				NSViewController front = _Screens.Last ();
				NSView v = front._Views.FirstOrDefault (x => x._sName == sArg || (x as NSButton)?.Title == sArg)
					?? front._Views.FirstOrDefault (x => x._sName == sArg.Split (' ') [0]);
				if (a [0] == "show")
					Show (front);
				else if (a [0] == "type" && v is NSTextField f)
					f.StringValue = sArg.Contains (' ') ? sArg.Substring (sArg.IndexOf (' ') + 1) : "";
				else if (a [0] == "click" && v is NSButton b) {
					if (b.Enabled && !b.Hidden)
						b.Click ();
				} else
					Console.WriteLine ("Commands: show, type OUTLET TEXT, click NAME, quit");
			}
		}

		private static void Show (NSViewController vc)
		{
			Console.WriteLine ("== " + vc.GetType ().Name + " ==");
			foreach (NSView v in vc._Views) {
				string s = v is NSSecureTextField p ? new string ('*', p.StringValue.Length)
					: v is NSTextField f ? f.StringValue : v is NSButton b ? b.Title : v is NSBox x ? x.Title
					: v is NSTextView t ? "\n" + t.TextStorage._sbText : v is WebKit.WebView w ? w.MainFrameUrl : "";
				if (v is NSTextField c && c.TextColor != null)
					s += " [" + c.TextColor + "]";
				if (v is NSControl n && !n.Enabled)
					s += " (disabled)";
				if (v.Hidden)
					s += " (hidden)";
				Console.WriteLine (v._sName + ": " + s);
				if (v is NSTableView tv) {
					Console.WriteLine ("  " + string.Join (" | ", tv._Columns.Select (col => col.Title)));
					for (int r = 0; r < (tv.DataSource?.GetRowCount (tv) ?? 0); r++)
						Console.WriteLine ("  " + string.Join (" | ", tv._Columns.Select (col => (tv.Delegate.GetViewForItem (tv, col, r) as NSTextField)?.StringValue)));
				}
			}
		}
	}

	// AppKit's main loop: WebClient's completed events run on this one thread, and the next command
	// is read only when no WebClient operation is under way.
	internal class cMainLoop : SynchronizationContext
	{
		private BlockingCollection<Action> _Queue = new BlockingCollection<Action> ();
		private int _iOperations;

		public override void Post (SendOrPostCallback d, object state) => _Queue.Add (() => d (state));
		public override void OperationStarted () => Interlocked.Increment (ref _iOperations);
		public override void OperationCompleted () => Interlocked.Decrement (ref _iOperations);

		internal string NextCommand ()
		{
			while (true) {
				if (_Queue.TryTake (out Action a) || (_iOperations > 0 && _Queue.TryTake (out a, 100)))
					a ();
				else if (_iOperations == 0)
					return Console.ReadLine ();
			}
		}
	}
}
