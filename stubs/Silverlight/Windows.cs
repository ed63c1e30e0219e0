// Stand-in for Silverlight 2's System.Windows namespace: the element tree, the application and its
// start, with only the members that the project's code and XAML use. It draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Browser;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextAlignment { Center, Left, Right }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A property kept by <see cref="DependencyObject.GetValue"/>, with its type and default.
    /// </summary>
    public class DependencyProperty
    {
        internal Type PropertyType;
        internal object DefaultValue;

        internal DependencyProperty(Type propertyType, object defaultValue)
        {
            PropertyType = propertyType;
            DefaultValue = defaultValue;
        }
    }

    public class DependencyObject
    {
        Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty property)
        {
            object value;
            return _values.TryGetValue(property, out value) ? value : property.DefaultValue;
        }

        /// <summary>
        /// Stores any value with no property-changed callback, unlike Silverlight, where dependency
        /// properties notify on change.
        /// </summary>
        public void SetValue(DependencyProperty property, object value)
        {
            _values[property] = value;
        }
    }

    public class UIElement : DependencyObject
    {
        Visibility _visibility;
        internal UIElement Parent;

        public Visibility Visibility
        {
            get { return _visibility; }
            set { _visibility = value; }
        }

        public Transform RenderTransform { get; set; }

        /// <summary>
        /// The Raise methods below fire each event on this element alone; unlike Silverlight, where
        /// key events and MouseLeftButtonUp bubble up through the parents, nothing is routed here.
        /// </summary>
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;

        /// <summary>
        /// The elements directly below this one in the tree.
        /// </summary>
        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { return new UIElement[0]; }
        }

        internal void RaiseKeyDown(Key key)
        {
            if (KeyDown != null)
            {
                KeyDown(this, new KeyEventArgs(key));
            }
        }

        internal void RaiseKeyUp(Key key)
        {
            if (KeyUp != null)
            {
                KeyUp(this, new KeyEventArgs(key));
            }
        }

        internal void RaiseMouseLeftButtonUp()
        {
            if (MouseLeftButtonUp != null)
            {
                MouseLeftButtonUp(this, new MouseButtonEventArgs());
            }
        }

        internal void RaiseMouseEnter()
        {
            if (MouseEnter != null)
            {
                MouseEnter(this, new MouseEventArgs());
            }
        }

        internal void RaiseMouseLeave()
        {
            if (MouseLeave != null)
            {
                MouseLeave(this, new MouseEventArgs());
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        double _width = double.NaN;
        double _height = double.NaN;
        /// <summary>
        /// A ResourceDictionary here is a keyless list, unlike Silverlight's, which looks resources
        /// up by their x:Key.
        /// </summary>
        ResourceDictionary _resources = new ResourceDictionary();
        /// <summary>
        /// The names of the XAML that this element is the root of.
        /// </summary>
        internal Dictionary<string, object> NameScope;

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public string Name { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        public ResourceDictionary Resources
        {
            get { return _resources; }
        }

        /// <summary>
        /// Finds a named object of the XAML that this element was loaded from.
        /// </summary>
        public object FindName(string name)
        {
            for (UIElement element = this; element != null; element = element.Parent)
            {
                FrameworkElement framework = element as FrameworkElement;
                if (framework != null && framework.NameScope != null)
                {
                    object found;
                    return framework.NameScope.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The resources of an element or application, kept in the order that the XAML gives them.
    /// </summary>
    public class ResourceDictionary : List<object>
    {
    }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    /// <summary>
    /// Only the TimeSpan form exists; Silverlight's Duration also has Automatic and Forever.
    /// </summary>
    public struct Duration
    {
        TimeSpan _timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
        }

        public TimeSpan TimeSpan
        {
            get { return _timeSpan; }
        }
    }

    public struct Point
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }
    }

    public struct Rect
    {
        public double X, Y, Width, Height;

        public static readonly Rect Empty = new Rect { X = double.PositiveInfinity, Y = double.PositiveInfinity, Width = double.NegativeInfinity, Height = double.NegativeInfinity };

        public Rect(Point point1, Point point2)
        {
            X = Math.Min(point1.X, point2.X);
            Y = Math.Min(point1.Y, point2.Y);
            Width = Math.Abs(point2.X - point1.X);
            Height = Math.Abs(point2.Y - point1.Y);
        }

        /// <summary>
        /// Becomes the overlap of the two, or Empty when they do not meet.
        /// </summary>
        public void Intersect(Rect rect)
        {
            if (Width < 0 || rect.Width < 0 || !(rect.X <= X + Width && rect.X + rect.Width >= X && rect.Y <= Y + Height && rect.Y + rect.Height >= Y))
            {
                this = Empty;
                return;
            }
            double left = Math.Max(X, rect.X);
            double top = Math.Max(Y, rect.Y);
            Width = Math.Max(Math.Min(X + Width, rect.X + rect.Width) - left, 0);
            Height = Math.Max(Math.Min(Y + Height, rect.Y + rect.Height) - top, 0);
            X = left;
            Y = top;
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
        }

        public static bool operator !=(Rect a, Rect b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is Rect && (Rect)o == this;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        ResourceDictionary _resources = new ResourceDictionary();

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; internal set; }
        public UIElement RootVisual { get; set; }

        public ResourceDictionary Resources
        {
            get { return _resources; }
        }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Reads the XAML embedded at the uri ("/Assembly;component/path") onto the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new string[] { ";component/" }, StringSplitOptions.None);
            Reflection.Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == parts[0]);
            using (Stream stream = assembly.GetManifestResourceStream(parts[1]))
            {
                if (stream == null)
                {
                    throw new ArgumentException("No XAML at " + resourceLocator);
                }
                XamlReader.Load(new StreamReader(stream).ReadToEnd(), component);
            }
        }

        internal void RaiseStartup()
        {
            Deliver(delegate { if (Startup != null) Startup(this, new StartupEventArgs()); });
        }

        internal void RaiseExit()
        {
            Deliver(delegate { if (Exit != null) Exit(this, EventArgs.Empty); });
        }

        /// <summary>
        /// Runs what the plug-in hands to the application; an exception goes to UnhandledException,
        /// and is thrown on when no handler marks it handled.
        /// </summary>
        internal static void Deliver(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex, false);
                if (Current != null && Current.UnhandledException != null)
                {
                    Current.UnhandledException(Current, e);
                }
                if (!e.Handled)
                {
                    throw;
                }
            }
        }
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class Deployment
    {
        Dispatcher _dispatcher = new Dispatcher();

        static Deployment _current = new Deployment();

        public static Deployment Current
        {
            get { return _current; }
        }

        public Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }

        /// <summary>
        /// Begins a start: a fresh dispatcher and page, so nothing of an earlier start runs on.
        /// </summary>
        internal static void Reset()
        {
            _current = new Deployment();
            Application.Current = null;
            HtmlPage.Open();
        }
    }
}
