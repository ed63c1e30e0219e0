using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
  
namespace SpaceRocks {
  /// <summary>
  /// Asteroids live here.
  /// </summary>
  public class Asteroid : Canvas {
    /// <summary>
    /// When they're not destroyed, they move at this rate.
    /// </summary>
    private const double SPEED = 1.5;
    /// <summary>
    /// Radius grows linearly with size: size 3 gives a 45 pixel radius and a 90 by 90 box.
    /// </summary>
    private const int BASE_RADIUS = 15;
    
    /// <summary>
    /// Score is size times this value, so a size 3 rock is worth 75 points.
    /// </summary>
    private const int BASE_POINT_VALUE = 25;
    /// <summary>
    /// Used for generating random rocks
    /// </summary>
    private static Random rand = new Random();
    /// <summary>
    /// Which way they're heading
    /// </summary>
    private double _angle = 90;

    /// <summary>
    /// Ye olde UI elements are here!
    /// </summary>
    public Path path;

    /// <summary>
    /// Makes asteroids go boom
    /// </summary>
    private MediaElement _sound = new MediaElement();

    #region Size and Location vars
    private int _size;
    private Canvas _canvas;

    /// <summary>
    /// Which direction is this ol' thing facing?
    /// </summary>
    public double Angle {
      get { return _angle; }
      set { _angle = value; }
    }

    /// <summary>
    /// What is my X position. Using the Left attached property of the Canvas.
    /// </summary>
    public double X {
      get { return (double)GetValue(Canvas.LeftProperty); }
      set { SetValue(Canvas.LeftProperty, value); }
    }
    /// <summary>
    /// What is my Y position. Using the Top attached property of the Canvas.
    /// </summary>
    public double Y {
      get { return (double)GetValue(Canvas.TopProperty); }
      set { SetValue(Canvas.TopProperty, value); }
    }

    /// <summary>
    /// How many points was this asteroid worth, just used for the scoreboard.
    /// </summary>
    public int PointValue {
      get { return _size * BASE_POINT_VALUE; }
    }

    /// <summary>
    /// Moving forward in a direction is so simple with the powers of trigonometry.
    /// </summary>
    public void MoveForward() {
      // Angle 0 points up the screen because Y is subtracted. The default 90 moves right: sin 90
      // is 1, so X gains 1.5 per step and Y is unchanged.
      double angleInRadians = Math.PI * _angle / 180;
      X += Math.Sin(angleInRadians) * SPEED;
      Y -= Math.Cos(angleInRadians) * SPEED;
    }
    /// <summary>
    /// Just ye olde size
    /// </summary>
    public int Size { get { return _size; } }


    /// <summary>
    /// Wanted to make my ROCKS go BOOM when it's time for them to leave the game.
    /// </summary>
    public void PlaySound() {
      _sound.Position = TimeSpan.Zero;
      _sound.Play();
    }
    #endregion

    /// <summary>
    /// Create an Asteroid sitting on the canvas
    /// </summary>
    /// <param name="size">Size of the asteroid</param>
    /// <param name="parent">Canvas the asteroid is added to</param>
    public Asteroid(int size, Canvas parent) {
      _size = size;
      _canvas = parent;

      // The box is the full diameter: size 2 gives radius 30 and a 60 by 60 box.
      int radius = size * BASE_RADIUS;
      Height = radius * 2;
      Width = radius * 2;

      // Pieces are blobby
      path = (Path)XamlReader.Load(GetPathData());
      path.Name = "path";
      path.Height = Height;
      path.Width = Width;
      // Faint gray fill with a white outline
      path.Fill = new SolidColorBrush() { Color = Colors.Gray, Opacity = 0.2 };
      path.Stroke = new SolidColorBrush() { Color = Colors.White };
      path.StrokeThickness = 1;

      Children.Add(path);
      // The sound sits in the rock, so it is in the visual tree while the rock is.
      _sound.Source = new Uri("/media/explosion1.wma", UriKind.Relative);
      _sound.AutoPlay = false;
      Children.Add(_sound);
      // Add it to the parent canvas.
      _canvas.Children.Add(this);
    }
    /// <summary>
    /// Builds the XAML for a jagged path outlining this asteroid.
    /// </summary>
    /// <returns></returns>
    public string GetPathData() {
      // Start with base radius
      int radius = _size * BASE_RADIUS;
      string data = string.Empty;
      // At each point out from the origin, from 0 to 360 degrees
      for (int i = 0; i < 360; i += 20) {
        // Make a vertex point at a random distance guided by the size of the circle.
        float currentAngle = i;
        // Next(70, 99) excludes 99, so each vertex sits at 70 to 98 percent of the radius. The
        // loop makes 18 vertices, at 0 to 340 degrees in 20 degree steps.
        Point point = CreatePointFromAngle(currentAngle, radius * (rand.Next(70, 99) * .01));
        // The first point starts the figure
        if (currentAngle == 0) {
          // Adding the radius moves the origin from the centre to the top left of the box. Every
          // vertex stays inside the box because no distance reaches the full radius.
          data += string.Format("M{0},{1} L", (int)point.X + radius, (int)point.Y + radius);
        } else {
          // Otherwise the next point of the line. The 'z' at the end closes the path.
          data += string.Format("{0},{1} ", (int)point.X + radius, (int)point.Y + radius);
        }
      }

      // The closing segment joins the 340 degree vertex back to the first one.
      data += "z";
      // Return the serialized data
      return string.Format(
        @"<Path xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' Data='{0}'/>",
        data
      );
    }
    /// <summary>
    /// Splits the asteroid into two smaller ones.
    /// </summary>
    /// <returns></returns>
    public List<Asteroid> Split() {
      List<Asteroid> roids = new List<Asteroid>();
      // Can't make any lesser, just die.
      if (_size == 1) {
        // Size 1 gives an empty list, so the rock leaves play with no pieces.
        return roids;
      }
      // New size and angles
      int newSize = _size - 1;
      Asteroid roid1 = new Asteroid(newSize, _canvas);
      // Shifts run from 29 to 89 degrees. The second piece turns from the first piece's new
      // heading, so the two split by the second shift.
      roid1.Angle = Utils.ShiftNDegrees(roid1.Angle, rand.Next(29, 90));
      // The pieces sit a quarter box apart on opposite diagonals: a 90 wide parent puts them 22.5
      // right and down, and 22.5 left and up.
      roid1.X = X + (Width / 4);
      roid1.Y = Y + (Height / 4);
      Asteroid roid2 = new Asteroid(newSize, _canvas);
      roid2.Angle = Utils.ShiftNDegrees(roid1.Angle, rand.Next(29, 90) * -1);  
      roid2.X = X - (Width / 4);
      roid2.Y = Y - (Height / 4);
      // Success!
      roids.Add(roid1);
      roids.Add(roid2);
      return roids;
    }

    /// <summary>
    /// Grows the asteroid into a bigger one, or past the cap breaks it into small ones.
    /// </summary>
    /// <returns></returns>
    public List<Asteroid> Grow() {
      List<Asteroid> roids = new List<Asteroid>();
      // We can grow asteroids, but only obey the max cap.
      if (Size <= 20) {
        Asteroid bigRoid = new Asteroid(Size + 1, _canvas);
        bigRoid.Angle = Angle;
        // This keeps the centre fixed. Going from size 2 (60 wide) to size 3 (90 wide) moves X
        // left by 15.
        bigRoid.X = this.X - (bigRoid.Width / 2 - this.Width / 2);
        bigRoid.Y = this.Y - (bigRoid.Height / 2 - this.Height / 2);
        roids.Add(bigRoid);
      } else {
        // Pre-determined growth
        int desiredSize = 2;
        for (int i = 0; i < desiredSize; i++) {
          Asteroid roid = new Asteroid(1, _canvas);
          // Headings are turned by 0 to 358 degrees, since the upper bound is excluded.
          roid.Angle = Utils.ShiftNDegrees(roid.Angle, rand.Next(0, 359));
          // Each small rock is centred in this rock's box.
          roid.X = this.X + (this.Width / 2 - roid.Width / 2);
          roid.Y = this.Y + (this.Height / 2 - roid.Height / 2);
          roids.Add(roid);
        }
      }
      return roids;
    }
    /// <summary>
    /// Combines two asteroids into one a size bigger than the larger of them.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public Asteroid Combine(Asteroid a, Asteroid b) {
      int biggestSize = Math.Max(a.Size, b.Size);
      int newSize = biggestSize + 1;
      Asteroid roid = new Asteroid(newSize, _canvas);
      // On a tie, a's heading wins. The new rock takes a's top left corner, not the merged centre.
      roid.Angle = biggestSize == a.Size ? a.Angle : b.Angle;
      roid.X = a.X;
      roid.Y = a.Y;
      return roid;
    }


    /// <summary>
    /// Creates a point at the given angle and distance from the origin.
    /// </summary>
    private Point CreatePointFromAngle(double angleInDegrees, double length) {
      // Using 180 minus the angle puts angle 0 at (0, -length), straight above the centre, and
      // angles turn clockwise on screen.
      double x = Math.Sin(DegreesToRadians(180 - angleInDegrees)) * length;
      double y = Math.Cos(DegreesToRadians(180 - angleInDegrees)) * length;
      return new Point(x, y);
    }
    /// <summary>
    /// Converts degrees to radians
    /// </summary>
    /// <param name="degrees"></param>
    /// <returns></returns>
    private double DegreesToRadians(double degrees) {
      // Example: 180 degrees gives pi.
      double radians = degrees / 360 * 2 * Math.PI;
      return radians;
    }
  }
}
