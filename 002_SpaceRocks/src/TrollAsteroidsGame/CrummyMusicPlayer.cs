using System;
using System.IO;
using System.Reflection;
using System.Windows.Controls;

namespace TrollAsteroidsGame {
  /// <summary>
  /// A simple class for playing music, it loops, and is capable of being paused and resumed on demand.
  /// </summary>
  public class CrummyMusicPlayer {
    /// <summary>
    /// My media element where I play my tunes
    /// </summary>
    private MediaElement music;
    
    /// <summary>
    /// Quick getter so program can know if I'm rockin out on speakers playing to dogs or not.
    /// </summary>
    public bool Playing {
      // States such as Opening, Buffering or Stopped all count as not playing.
      get {
        return music.CurrentState == System.Windows.Media.MediaElementState.Playing;
      }
    }
    /// <summary>
    /// Creates the music player object
    /// </summary>
    /// <param name="canvas">Root content container</param>
    public CrummyMusicPlayer(Canvas canvas) {
      // Add it to the canvas before the game canvas
      // so that it sits BELOW
      music = new MediaElement();
      // This runs from the App constructor, before any page is added to the root, so the player is
      // always the first child.
      canvas.Children.Add(music);

      // Start playing it on load
      music.AutoPlay = true;

      // Grab the music file embedded into the assembly
      Stream audioSource = Assembly.GetExecutingAssembly().GetManifestResourceStream("TrollAsteroidsGame.media.wubducted.mp3");

      // AutoPlay is set before the source, so playback starts as soon as the stream opens.
      music.SetSource(audioSource);
      music.MediaEnded += new System.Windows.RoutedEventHandler(mediaEnded);

    }
    /// <summary>
    /// Loop when the track ends
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void mediaEnded(object sender, EventArgs e) {
      // Rewind first, because calling Play at the end of the track would not restart it.
      music.Position = TimeSpan.Zero;
      music.Play();
    }
    /// <summary>
    /// Pauses when playing, resumes when paused.
    /// </summary>
    public void TogglePause() {
      // Only Playing and Paused are switched; a toggle while the track is opening or buffering
      // does nothing.
      if (music.CurrentState == System.Windows.Media.MediaElementState.Playing) {
        music.Pause();
      } else if (music.CurrentState == System.Windows.Media.MediaElementState.Paused) {
        music.Play();
      }
    }

  }
}
