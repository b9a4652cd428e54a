// Stand-in for the Silverlight runtime and the browser page that hosts it, neither of which runs here.
// It holds only the types and members that the navigator (App, Page, Node, Helper) and its console host
// use, behaving as Silverlight does with them. The Raise* members let the host do what a user's click,
// mouse-down or the plug-in's start would do.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum TextWrapping { NoWrap, Wrap }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class StartupEventArgs : EventArgs { }
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class DependencyObject
    {
        /// <summary>
        /// Every object shares one Dispatcher, and it runs nothing until RunNext is called; in
        /// Silverlight the runtime pumps each dispatcher itself.
        /// </summary>
        public Threading.Dispatcher Dispatcher { get { return Threading.Dispatcher.UIThread; } }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public event MouseButtonEventHandler MouseLeftButtonDown;

        /// <summary>
        /// This calls only this element's handlers, whereas in Silverlight MouseLeftButtonDown is
        /// routed and also bubbles up to the parent elements.
        /// </summary>
        public void RaiseMouseLeftButtonDown()
        {
            if (MouseLeftButtonDown != null) MouseLeftButtonDown(this, new MouseButtonEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public Cursor Cursor { get; set; }
    }

    public class Application
    {
        public UIElement RootVisual { get; set; }
        public event StartupEventHandler Startup;

        public void RaiseStartup()
        {
            if (Startup != null) Startup(this, new StartupEventArgs());
        }
    }
}

namespace System.Windows.Threading
{
    // The UI thread's queue: work posted from any thread runs one item at a time on the thread that pumps it.
    public class Dispatcher
    {
        internal static readonly Dispatcher UIThread = new Dispatcher();
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        /// <summary>
        /// BeginInvoke returns nothing here, whereas Silverlight's BeginInvoke returns a
        /// DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action a) { work.Add(a); }

        // Runs the next posted item; false when none came within the timeout.
        public bool RunNext(int millisecondsTimeout)
        {
            Action a;
            if (!work.TryTake(out a, millisecondsTimeout)) return false;
            a();
            return true;
        }
    }
}

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public class Panel : FrameworkElement
    {
        /// <summary>
        /// Children is a plain List, so one element can be added to two panels, whereas Silverlight
        /// throws because an element may have only one parent.
        /// </summary>
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public Brush Foreground { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
    }

    public class HyperlinkButton : Control
    {
        public object Content { get; set; }
        public event RoutedEventHandler Click;

        public void RaiseClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs { }
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public class Cursor { }

    public static class Cursors
    {
        public static readonly Cursor Hand = new Cursor();
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
        public override string ToString() { return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B); }
    }

    public static class Colors
    {
        public static readonly Color Transparent = Color.FromArgb(0, 255, 255, 255);
    }

    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public Color Color { get; set; }
        public SolidColorBrush(Color color) { Color = color; }
    }

    public class FontFamily
    {
        public string Source { get; private set; }
        public FontFamily(string familyName) { Source = familyName; }
    }
}

namespace System.Windows.Browser
{
    // The host page: elements made with CreateElement are found by their id attribute.
    public static class HtmlPage
    {
        public static readonly HtmlDocument Document = new HtmlDocument();
    }

    public class HtmlDocument
    {
        private readonly List<HtmlElement> elements = new List<HtmlElement>();

        public HtmlElement CreateElement(string tagName)
        {
            HtmlElement e = new HtmlElement(tagName);
            elements.Add(e);
            return e;
        }

        public HtmlElement GetElementById(string id)
        {
            // This finds any element made by CreateElement, even one never placed in the page,
            // whereas Silverlight looks in the browser's document, where an element is found only
            // once it is part of the page.
            return elements.Find(e => e.GetAttribute("id") == id);
        }
    }

    public class HtmlElement
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> style = new Dictionary<string, string>();
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public string TagName { get; private set; }

        public HtmlElement(string tagName) { TagName = tagName; }

        public void SetAttribute(string name, string value) { attributes[name] = value; }
        public string GetAttribute(string name) { string v; return attributes.TryGetValue(name, out v) ? v : null; }
        public void SetStyleAttribute(string name, string value) { style[name] = value; }
        public string GetStyleAttribute(string name) { string v; return style.TryGetValue(name, out v) ? v : null; }
        public void SetProperty(string name, object value) { properties[name] = value; }
        public object GetProperty(string name) { object v; return properties.TryGetValue(name, out v) ? v : null; }
    }

    public static class HttpUtility
    {
        public static string HtmlEncode(string html) { return System.Net.WebUtility.HtmlEncode(html); }
        public static string UrlEncode(string url) { return System.Net.WebUtility.UrlEncode(url); }
    }
}
