// Stand-in for Silverlight 2's System.Windows.Media, .Media.Animation and .Shapes namespaces:
// brushes, transforms and shapes keep their values and draw nothing; a storyboard animates nothing
// and completes once its Duration has run; hit testing goes by element boxes.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;

namespace System.Windows.Media
{
    public enum MediaElementState { Closed, Opening, Buffering, Playing, Paused, Stopped }

    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            Color color = new Color();
            color.A = a;
            color.R = r;
            color.G = g;
            color.B = b;
            return color;
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Yellow { get { return Color.FromArgb(255, 255, 255, 0); } }
        public static Color Cyan { get { return Color.FromArgb(255, 0, 255, 255); } }
    }

    public class Brush
    {
        double _opacity = 1;

        public double Opacity
        {
            get { return _opacity; }
            set { _opacity = value; }
        }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class Transform
    {
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    /// <summary>
    /// Path data, kept as its text.
    /// </summary>
    public class Geometry
    {
        internal string Data;

        internal Geometry(string data)
        {
            Data = data;
        }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            return ((UIElement)reference).Parent;
        }

        /// <summary>
        /// The visible elements of the subtree whose box holds the point. A box is the sum of
        /// Canvas.Left and Canvas.Top over the element and its ancestors, and its Width and Height;
        /// transforms are not applied.
        /// </summary>
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            List<UIElement> found = new List<UIElement>();
            Collect(intersectingPoint, subtree, found);
            return found;
        }

        static void Collect(Point point, UIElement element, List<UIElement> found)
        {
            if (element.Visibility != Visibility.Visible)
            {
                return;
            }
            FrameworkElement framework = element as FrameworkElement;
            if (framework != null)
            {
                Point position = ScreenPosition(element);
                if (point.X >= position.X && point.X < position.X + framework.Width && point.Y >= position.Y && point.Y < position.Y + framework.Height)
                {
                    found.Add(element);
                }
            }
            foreach (UIElement child in element.VisualChildren)
            {
                Collect(point, child, found);
            }
        }

        /// <summary>
        /// Where the element's top left corner is on screen.
        /// </summary>
        internal static Point ScreenPosition(UIElement element)
        {
            Point position = new Point();
            for (; element != null; element = element.Parent)
            {
                position.X += (double)element.GetValue(Canvas.LeftProperty);
                position.Y += (double)element.GetValue(Canvas.TopProperty);
            }
            return position;
        }
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Animates nothing: Begin raises Completed once its Duration has run on the dispatcher.
    /// </summary>
    public class Storyboard
    {
        public Duration Duration { get; set; }

        public event EventHandler Completed;

        public void Begin()
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = Duration.TimeSpan;
            timer.Tick += delegate
            {
                timer.Stop();
                if (Completed != null)
                {
                    Completed(this, EventArgs.Empty);
                }
            };
            timer.Start();
        }
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class Path : Shape
    {
        public Geometry Data { get; set; }
    }

    public class Rectangle : Shape
    {
    }
}
