using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


using System.Windows.Browser;

namespace TrollAsteroidsGame
{
    /// <summary>
    /// A game doesn't have to be silent ALL the time.
    /// This exists to play music on the side. There's only
    /// one song though, but you never know what may be coming down
    /// the pipe.
    /// </summary>
    public class MusicPlayer
    {
        /// <summary>
        /// Every track is added to the canvas and set to autoplay, so tracks start as soon as they
        /// load.
        /// </summary>
        List<MediaElement> Tracks = new List<MediaElement>();

        int currentIndex = 0;

        Canvas cnv;

        #region Public Methods and Properties

        /// <summary>
        /// Makes the music player and points to the silverlight
        /// app.
        /// </summary>
        public MusicPlayer(Canvas canvas)
        {
            cnv = canvas;

            // Can you believe there's no way to obtain just
            // your app's domain number in .Net???
            string url = HtmlPage.Document.DocumentUri.AbsoluteUri;
            // Drops everything after the last slash of the page address, so media is loaded
            // relative to the hosting page's folder.
            string domain = url.Substring(0, url.LastIndexOf('/'));
           
            AddMusic(domain + "/media/wubducted.mp3");
        }

        /// <summary>
        /// Adds a background track to our play list
        /// </summary>
        void AddMusic(string url)
        {
            MediaElement m = new MediaElement();
            // A MediaElement plays only while it is in the visual tree, which is why it joins the
            // canvas.
            cnv.Children.Add(m);
            m.AutoPlay = true;
            m.Source = new Uri(url, UriKind.Absolute);
            Tracks.Add(m);
        }

        /// <summary>
        /// Plays our background track(s)
        /// </summary>
        public void Play()
        {
            // set to beginning 
            if (currentIndex >= Tracks.Count)
            {
                currentIndex = 0;
            }

            // Removing before adding keeps repeated Play calls from attaching PlayNext more than
            // once.
            Tracks[currentIndex].MediaEnded -= new RoutedEventHandler(PlayNext);
            Tracks[currentIndex].MediaEnded += new RoutedEventHandler(PlayNext);
            Tracks[currentIndex].Play();
        }

        /// <summary>
        /// Yes, change to next track! Right away!
        /// </summary>
        void PlayNext(object sender, System.EventArgs e)
        {
            currentIndex++;
            if (currentIndex >= Tracks.Count)
            {
                currentIndex = 0;
            }
            // Rewind is needed because with a single track the same finished element is played
            // again, giving a loop.
            Tracks[currentIndex].Position = System.TimeSpan.Zero;
            Play();
        }

        void replay(Object sender, System.EventArgs e)
        {
            Replay((MediaElement)sender);
        }

        /// <summary>
        /// Restarts the given track from the beginning.
        /// </summary>
        void Replay(MediaElement m)
        {
            m.Position = System.TimeSpan.Zero;
            m.Play();
        }

        public void Stop()
        {
            // Throws if no track was added.
            Tracks[currentIndex].Stop();
        }

        #endregion
    }
}
