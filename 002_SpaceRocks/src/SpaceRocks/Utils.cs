using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SpaceRocks
{
    /// <summary>
    /// A few static methods to get our game started easier
    /// 
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// One generator for all calls: new ones made within one clock tick share a seed.
        /// </summary>
        static Random _random = new Random();

        /// <summary>
        /// Creates a random x - value for the "starting" point of a displayed element
        /// 
        /// We cannot use NextDouble to produce floating point values here because
        /// we are using random to position objects that are located on a browser...
        /// and they cannot handle fractional placements (like x=23.432) 
        /// 
        /// so we use just normal random from 0 to game's width and return a number
        /// to place the object
        /// 
        /// This could also have been kept as an instance function of a class as well
        /// </summary>
        public static int GetRandomXCoord(Canvas canvas, FrameworkElement control)
        {
            double lower, upper;
            // Picks the left or right quarter of the canvas with equal odds, keeping rocks away
            // from the centre.
            if ((_random.Next(0, 2) % 2) == 0)
            {
                lower = control.Width;
                upper = canvas.Width * .25;
            }
            else
            {
                lower = canvas.Width * .75;
                upper = canvas.Width - control.Width;
            }

            // Random.Next excludes its upper bound and throws if lower exceeds upper, so the
            // canvas must be wide enough that control.Width - 1 stays below a quarter of its
            // width. For width 800 and a 50-wide control: left band 49-199, right band 599-749.
            return _random.Next((int)(lower - 1), (int)upper);
        }

        public static DependencyObject GetAncestorByType(DependencyObject element, System.Type type)
        {
            if (element == null)
            {
                return null;
            }

            // Matches the exact runtime type only; a subclass of the requested type is not
            // returned.
            if (element.GetType() == type)
            {
                return element;
            }
            // Walks up the visual tree until a match or the root, where GetParent returns null.
            return GetAncestorByType(VisualTreeHelper.GetParent(element), type);
        }

        public static int GetRandomYCoord(double maxHeight, FrameworkElement control, double pctFromBorder)
        {
            double lower, upper;
            if ((_random.Next(0, 2) % 2) == 0)
            {
                lower = control.Height;
                upper = maxHeight * pctFromBorder;
            }
            else
            {
                lower = maxHeight - control.Height;
                upper = maxHeight * (1 - pctFromBorder);
            }

            // The bottom band's bounds may come out in either order, so they are swapped to keep
            // Random.Next from throwing.
            if (lower < upper)
            {
                // For height 600, a 40-high control and 0.2: top band 39-119, bottom band 480-559.
                return _random.Next((int)lower - 1, (int)upper);
            }
            else
            {
                return _random.Next((int)upper - 1, (int)lower);
            }
        }

        /// <summary>
        /// Returns an angle (in degrees) from the coordinates of two objects
        /// specified.
        /// 
        /// This is used in our game to rotate the ship
        /// </summary>
        static public double GetAngle(double px1, double py1, double px2, double py2)
        {
            // Differences between the points
            double dx1 = px2 - px1;
            double dy1 = py2 - py1;

            // Working value in radians until the conversion below.
            double angle = 0.0;

            // Determine the quadrant
            if (dx1 == 0)
            {
                if (dy1 == 0)
                {
                    angle = 0;
                }
                else if (dy1 > 0)
                {
                    angle = 90.0 * Math.PI / 180;
                }
                else
                {
                    angle = 270.0 * Math.PI / 180;
                }
            }
            else if (dy1 == 0)
            {
                if (dx1 > 0)
                {
                    angle = 0;
                }
                else
                {
                    angle = 180.0 * Math.PI / 180;
                }
            }
            else if (dx1 < 0)
            {
                // Atan only covers -90 to 90 degrees, so left-hand points are shifted by 180
                // degrees and upper-right points by 360 to land in 0-360.
                angle = Math.Atan(dy1 / dx1) + 180.0 * Math.PI / 180;
            }
            else if (dy1 < 0)
            {
                angle = Math.Atan(dy1 / dx1) + 360.0 * Math.PI / 180;
            }
            else
            {
                angle = Math.Atan(dy1 / dx1);
            }

            // return the angle in degrees
            angle = angle * 180 / Math.PI;

            // return with 90 in degrees...
            return angle + 90;
        }

        /// <summary>
        /// Helper method to make sure our angles display correctly
        /// (since we want them all to range from 0, going Clockwise
        /// back from that, so that every positive value to a hollywood
        /// square (0-359) conforms to rotating to the right, and every
        /// negative value, rotates to the left.
        /// 
        /// Understand, I don't mean visually, but the mathematical
        /// is rotating to the right for positive values, and to the
        /// left for negative.
        /// 
        /// This means we need methods like this to move a value, like
        /// -20, to 340 degrees.
        /// </summary>
        static public double ShiftNDegrees(double angleInDegrees, double offset)
        {
            double newDegree = angleInDegrees + offset;
            // The C# remainder keeps the sign, so -20 % 360 is -20, which is then shifted to 340.
            double result = newDegree % 360;

            // Zero maps to 360, so results lie in (0, 360].
            if (result <= 0)
                return 360 + result;

            return result;
        }

        /// <summary>
        /// Converts degrees as a double to a radian equivalent
        /// </summary>
        static public double DegreesToRadian(double degrees)
        {
            return Math.PI * degrees / 180.0;
        }

        /// <summary>
        /// We use this to determine if any of our objects have collided with one another.
        /// </summary>
        public static bool CheckCollision(FrameworkElement control1, FrameworkElement controlElem1, FrameworkElement control2, FrameworkElement controlElem2)
        {
            Rect control1Bounds = UserControlBounds(control1);
            Rect control2Bounds = UserControlBounds(control2);

            // Intersect turns the rect into Rect.Empty when there is no overlap, skipping the
            // per-pixel scan.
            control1Bounds.Intersect(control2Bounds);

            if (control1Bounds == Rect.Empty)
            {
                return false;
            }

            bool collision = false;
            Point point = new Point();

            // Tests each whole pixel of the overlap and reports a hit only where both named inner
            // elements are hit-tested at the same point, so transparent corners of the bounding
            // boxes don't count. Cost grows with the overlap area.
            for (int x = Convert.ToInt32(control1Bounds.X); x < Convert.ToInt32(control1Bounds.X + control1Bounds.Width); x++)
            {
                for (int y = Convert.ToInt32(control1Bounds.Y); y < Convert.ToInt32(control1Bounds.Y + control1Bounds.Height); y++)
                {
                    point.X = x;
                    point.Y = y;

                    var elements1 = VisualTreeHelper.FindElementsInHostCoordinates(point, control1);
                    if (elements1.Contains(controlElem1))
                    {
                        var elements2 = VisualTreeHelper.FindElementsInHostCoordinates(point, control2);
                        if (elements2.Contains(controlElem2))
                        {
                            collision = true;
                            break;
                        }
                    }
                }
                // The inner break leaves only the y loop, so the x loop needs its own exit.
                if (collision)
                {
                    break;
                }
            }
            return collision;
        }

        /// <summary>
        /// Returns the bounding rectangle of a control from its
        /// position on the canvas and its width and height.
        /// </summary>
        public static Rect UserControlBounds(FrameworkElement control)
        {
            // Uses Width and Height, so a control with unset (NaN) size gives no usable bounds.
            Point position = new Point(Convert.ToDouble(control.GetValue(Canvas.LeftProperty)),
                                       Convert.ToDouble(control.GetValue(Canvas.TopProperty)));

            Point position2 = new Point(Convert.ToDouble(control.GetValue(Canvas.LeftProperty)) +
                                            control.Width,
                                       Convert.ToDouble(control.GetValue(Canvas.TopProperty)) +
                                            control.Height);

            return new Rect(position, position2);
        }
    }
}
