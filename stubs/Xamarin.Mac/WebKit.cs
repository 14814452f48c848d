// Stand-in for Xamarin.Mac's WebKit: the web view only keeps the address it shows.
namespace WebKit
{
	public class WebView : AppKit.NSView
	{
		public string MainFrameUrl { get; set; }
	}
}
