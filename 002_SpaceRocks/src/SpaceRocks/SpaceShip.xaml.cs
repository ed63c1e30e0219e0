using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;

namespace SpaceRocks
{
    public partial class SpaceShip : UserControl
    {
        /// <summary>
        /// Distance moved per Thrust call, and the drift speed each thrust resets to.
        /// </summary>
        const double THRUST_SPEED = 3d;
        const double DECELERATION_BASE_RATE = 0.015;

        /// <summary>
        /// Starts ten seconds in the past so the first Drift measures a large elapsed time rather
        /// than zero.
        /// </summary>
        private DateTime _lastThrust = DateTime.Now.AddSeconds(-10);
        private double _thrustAngle;
        private double _speed;
        private Canvas _canvas;

        public SpaceShip(Canvas parent)
        {
            InitializeComponent();

            _canvas = parent;
            _canvas.Children.Add(this);
        }

        /// <summary>
        /// Used because we're doing this in an event now,
        /// and since it now has the canvas as a child and
        /// where the canvas is sized
        /// </summary>
        public double X
        {
            get { return (double)GetValue(Canvas.LeftProperty); }
            set { SetValue(Canvas.LeftProperty, value); }
        }

        /// <summary>
        /// Used because we're doing this in an event now,
        /// and since it now has the canvas as a child and
        /// where the canvas is sized
        /// </summary>
        public double Y
        {
            get { return (double)GetValue(Canvas.TopProperty); }
            set { SetValue(Canvas.TopProperty, value); }
        }

        /// <summary>
        /// Rotating to the right... positive values
        /// are rotating to the right, and negative values
        /// are to the left. Same rule for ALL THE THINGS
        /// (except the cross-surface keyboard)
        /// </summary>
        public double RotationAngle
        {
            get { return this.RotateShip.Angle; }
            set { this.RotateShip.Angle = value; }
        }

        /// <summary>
        /// Increases current speed and moves us forward
        /// by the current trajectory... adds to the standard speed
        /// </summary>
        public void Thrust()
        {
            // Drift keeps following this heading even after the ship rotates again.
            _thrustAngle = this.RotateShip.Angle;

            double angle = (Math.PI * RotationAngle / 180.0);

            // Rotation 0 points up, so sine gives the x step and minus cosine the y step (screen y
            // grows downward); at 90 degrees the ship moves 3 right and 0 vertically.
            this.X += Math.Sin(angle) * THRUST_SPEED;
            this.Y -= Math.Cos(angle) * THRUST_SPEED;

            _lastThrust = DateTime.Now;
            _speed = THRUST_SPEED;
        }

        /// <summary>
        /// Causes the ship to drift along the original thrust of the ship
        /// till it eventually slows down to stop (0 speed)
        ///
        /// Each thrust starts with THRUST_SPEED. The speed is then reduced
        /// using a milliseconds comparison of wall clock time since the last thrust.
        /// </summary>
        public void Drift()
        {
            // Once speed reaches zero or below the ship stops moving until the next Thrust.
            if (_speed <= 0)
                return;

            TimeSpan sinceThrust = DateTime.Now - _lastThrust;
            // The deduction grows with the time since the thrust. At 500 ms: 0.015 * 1.0 = 0.015
            // off the speed per call.
            _speed -= DECELERATION_BASE_RATE * (sinceThrust.TotalMilliseconds * 0.002);

            double angle = (Math.PI * _thrustAngle / 180.0);
            // Speed can go slightly negative on the last step, nudging the ship backward once
            // before the guard above stops it.
            this.X += Math.Sin(angle) * _speed;
            this.Y -= Math.Cos(angle) * _speed;
        }
    }
}
