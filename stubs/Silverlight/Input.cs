// Stand-in for Silverlight 2's System.Windows.Input and System.Windows.Threading namespaces: keys,
// mouse and key events, and the one UI thread's dispatcher with its timers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Input
{
    public enum Key
    {
        None, Back, Tab, Enter, Shift, Ctrl, Alt, CapsLock, Escape, Space, PageUp, PageDown, End, Home,
        Left, Up, Right, Down, Insert, Delete,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class KeyEventArgs : RoutedEventArgs
    {
        Key _key;

        internal KeyEventArgs(Key key)
        {
            _key = key;
        }

        public Key Key
        {
            get { return _key; }
        }
    }

    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread's queue, pumped in real time at about 60 frames a second: queued calls, then
    /// due timers (storyboards and media run on these two).
    /// </summary>
    public class Dispatcher
    {
        const double FRAME_MILLISECONDS = 1000.0 / 60;
        List<Action> _queue = new List<Action>();
        internal List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        public void BeginInvoke(Action a)
        {
            _queue.Add(a);
        }

        /// <summary>
        /// Pumps this dispatcher for the given milliseconds of real time (the stand-in's own member:
        /// the plug-in's part).
        /// </summary>
        public void Run(int milliseconds)
        {
            DateTime start = DateTime.Now;
            DateTime end = start.AddMilliseconds(milliseconds);
            for (int frame = 1; ; frame++)
            {
                RunFrame();
                DateTime next = start.AddMilliseconds(frame * FRAME_MILLISECONDS);
                if (next > end)
                {
                    break;
                }
                TimeSpan wait = next - DateTime.Now;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }
        }

        void RunFrame()
        {
            List<Action> calls = _queue;
            _queue = new List<Action>();
            foreach (Action call in calls)
            {
                Application.Deliver(call);
            }
            foreach (DispatcherTimer timer in Timers.ToArray())
            {
                if (timer.IsEnabled && timer.Due <= DateTime.Now)
                {
                    timer.Due = DateTime.Now + timer.Interval;
                    Application.Deliver(timer.RaiseTick);
                }
            }
        }
    }

    public class DispatcherTimer
    {
        bool _enabled;
        Dispatcher _dispatcher;
        internal DateTime Due;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled
        {
            get { return _enabled; }
        }

        public event EventHandler Tick;

        /// <summary>
        /// Starts on the current start's dispatcher; the first Tick comes one Interval from now.
        /// </summary>
        public void Start()
        {
            Stop();
            _dispatcher = Deployment.Current.Dispatcher;
            _dispatcher.Timers.Add(this);
            Due = DateTime.Now + Interval;
            _enabled = true;
        }

        public void Stop()
        {
            if (_dispatcher != null)
            {
                _dispatcher.Timers.Remove(this);
            }
            _enabled = false;
        }

        internal void RaiseTick()
        {
            if (Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }
    }
}
