using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SpaceRocks
{
  /// <summary>
  /// A projectile fired by a ship.
  /// </summary>
  public partial class Bullet : UserControl
  {
    /// <summary>
    /// Distance moved per step.
    /// </summary>
    private const int BULLET_SPEED = 5;
    /// <summary>
    /// Heading in degrees.
    /// </summary>
    public double _angle;
    /// <summary>
    /// Creates a bullet.
    /// </summary>
    public Bullet()
    {
      // This must run before Stroke is set, since path comes from the XAML.
      InitializeComponent();
    }
    /// <summary>
    /// Which way the bullet is heading.
    /// </summary>
    public double Angle
    {
      get { return _angle; }
      set { _angle = value; }
    }
    /// <summary>
    /// Sets the brush used to draw the bullet.
    /// </summary>
    public Brush Stroke { set { path.Stroke = value; } }

    /// <summary>
    /// X position, using the Left attached property of the Canvas.
    /// </summary>
    public double X
    {
      get { return (double)GetValue(Canvas.LeftProperty); }
      set { SetValue(Canvas.LeftProperty, value); }
    }
    /// <summary>
    /// Y position, using the Top attached property of the Canvas.
    /// </summary>
    public double Y
    {
      get { return (double)GetValue(Canvas.TopProperty); }
      set { SetValue(Canvas.TopProperty, value); }
    }

    public void MoveForward()
    {
      // This moves like Asteroid, but 5 per step. At angle 0 Y drops by 5 (up the screen), and at
      // 90 X rises by 5.
      double angleInRadians = Math.PI * _angle / 180;
      X += Math.Sin(angleInRadians) * BULLET_SPEED;
      Y -= Math.Cos(angleInRadians) * BULLET_SPEED;
    }
  }
}
