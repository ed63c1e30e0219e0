/*
 * Adds an explosion sound to the parent canvas when constructed; PlaySound rewinds it to the
 * start, so every call replays it from the beginning.
 */
using System;
using System.Windows.Controls;

namespace SpaceRocks
{
	public partial class ExplosionDebris : UserControl
	{
		Canvas _canvas;
		MediaElement _sound = new MediaElement();
		public ExplosionDebris(Canvas parent) {
			InitializeComponent();
			_canvas = parent;
			_sound.Source = new Uri("/media/explosion1.wma", UriKind.Relative);
			_sound.AutoPlay = false;
			_canvas.Children.Add(_sound);
		}

		public void PlaySound() {
			_sound.Position = new TimeSpan(0);
			_sound.Play();
		}
	}
}
