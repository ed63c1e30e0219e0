using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TrollAsteroidsGame
{
    public partial class ControlsPage : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first so ControlsTextBlock and the key rectangles exist
        /// before any mouse handler fires.
        /// </summary>
        public ControlsPage()
        {
            InitializeComponent();
        }

        //mouse events for pausing the game
        private void pausekeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            // Each enter handler overwrites the whole text, so only the key under the pointer is
            // ever described; the strings are what the player reads.
            this.ControlsTextBlock.Text = "Pause Game";
        }
        //mouse events for restarting the game
        private void resetkeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ControlsTextBlock.Text = "Restart Game";
        }
        //mouse events for respawning in the game
        private void respawnkeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            // Respawn text names the condition "when dead" so players know the key does nothing
            // while alive.
            this.ControlsTextBlock.Text = "Player 1: Respawn (when dead)";
        }
        //mouse events for Player 1 fire key
        private void firekeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ControlsTextBlock.Text = "Player 1: Fire";
        }
        //mouse events for Player 1 left key
        private void leftkeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ControlsTextBlock.Text = "Player 1: Rotate left";
        }
        //mouse events for Player 1 forward key
        private void forwardkeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ControlsTextBlock.Text = "Player 1: Move forward";
        }
        //mouse events for Player 1 right key
        private void rightkeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ControlsTextBlock.Text = "Player 1: Rotate right";
        }
        //clear the controls info text of above
        private void clearControlInfoText(object sender, MouseEventArgs e)
        {
            // Shared leave handler for every key rectangle, so moving off any key blanks the text
            // instead of leaving the last description showing.
            this.ControlsTextBlock.Text = string.Empty;
        }
        //mouse events for Player 2 forward key
        private void p2forwardkeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ControlsTextBlock.Text = "Player 2: Move forward";
        }
        //mouse events for Player 2 right key
        private void p2rightkeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ControlsTextBlock.Text = "Player 2: Rotate right";
        }
        //mouse events for Player 2 left key
        private void p2leftkeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ControlsTextBlock.Text = "Player 2: Rotate left";
        }
        //mouse events for Player 2 respawn key
        private void p2respawnkeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            // Mirrors Player 1's respawn text; keep both wordings in step if one changes.
            this.ControlsTextBlock.Text = "Player 2: Respawn (when dead)";
        }
        //mouse events for Player 2 fire key
        private void p2firekeyRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ControlsTextBlock.Text = "Player 2: Fire";
        }
        //go back to the splash page
        private void backimg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Hands control back to the splash page; the false argument is passed as shown and its
            // meaning rests on ShowSplashPage, so keep it unless that method changes.
            SpaceRocks.App.ShowSplashPage(this, false);
        }
    }
}
