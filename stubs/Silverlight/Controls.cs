// Stand-in for Silverlight 2's System.Windows.Controls namespace: panels, pages and the elements
// that the project's XAML and code use. Layout is not done; media plays no sound.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// The children of a panel; adding one makes the panel its parent.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        UIElement _owner;

        internal UIElementCollection(UIElement owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            // An element that already has a parent is taken over here without complaint, where
            // Silverlight throws because an element may have only one parent.
            item.Parent = _owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
            {
                item.Parent = null;
            }
            base.ClearItems();
        }
    }

    public class Panel : FrameworkElement
    {
        UIElementCollection _children;

        public Panel()
        {
            _children = new UIElementCollection(this);
        }

        public UIElementCollection Children
        {
            get { return _children; }
        }

        public Brush Background { get; set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _children; }
        }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty(typeof(double), 0.0);
        public static readonly DependencyProperty TopProperty = new DependencyProperty(typeof(double), 0.0);
        public static readonly DependencyProperty ZIndexProperty = new DependencyProperty(typeof(int), 0);
    }

    public class Grid : Panel
    {
    }

    public class UserControl : FrameworkElement
    {
        UIElement _content;

        public UIElement Content
        {
            get { return _content; }
            set
            {
                if (_content != null)
                {
                    _content.Parent = null;
                }
                _content = value;
                if (value != null)
                {
                    value.Parent = this;
                }
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _content == null ? new UIElement[0] : new UIElement[] { _content }; }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Brush Foreground { get; set; }
        public TextAlignment TextAlignment { get; set; }
    }

    public class Image : FrameworkElement
    {
    }

    /// <summary>
    /// Plays no sound: opening takes one frame, then the element plays (AutoPlay) or stands
    /// stopped, and Play, Pause and Stop only move CurrentState.
    /// </summary>
    public class MediaElement : FrameworkElement
    {
        Uri _source;
        bool _autoPlay = true;
        MediaElementState _state = MediaElementState.Closed;

        public bool AutoPlay
        {
            get { return _autoPlay; }
            set { _autoPlay = value; }
        }

        public TimeSpan Position { get; set; }

        public MediaElementState CurrentState
        {
            get { return _state; }
        }

        /// <summary>
        /// The stand-in's media never ends, so this is never raised.
        /// </summary>
        public event RoutedEventHandler MediaEnded { add { } remove { } }

        public Uri Source
        {
            get { return _source; }
            set
            {
                _source = value;
                Open();
            }
        }

        public void SetSource(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            Open();
        }

        void Open()
        {
            _state = MediaElementState.Opening;
            Deployment.Current.Dispatcher.BeginInvoke(delegate
            {
                if (_state == MediaElementState.Opening)
                {
                    _state = _autoPlay ? MediaElementState.Playing : MediaElementState.Stopped;
                }
            });
        }

        public void Play()
        {
            _state = MediaElementState.Playing;
        }

        public void Pause()
        {
            _state = MediaElementState.Paused;
        }

        public void Stop()
        {
            _state = MediaElementState.Stopped;
            Position = TimeSpan.Zero;
        }
    }
}
