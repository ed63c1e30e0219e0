using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace SpaceRocks {
  /// <summary>
  /// Remembers which keys are held, so the game loop can ask each frame.
  /// </summary>
  public static class KeyState {
    /// <summary>
    /// Keys pressed and not yet released.
    /// </summary>
    private static List<Key> _keysDown = new List<Key>();

    /// <summary>
    /// Listens to the key events of the element (the root canvas).
    /// </summary>
    /// <param name="element"></param>
    public static void HookEvents(UIElement element) {
      element.KeyDown += new KeyEventHandler(element_KeyDown);
      element.KeyUp += new KeyEventHandler(element_KeyUp);
    }

    /// <summary>
    /// Is this key held down right now?
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool GetKeyState(Key key) {
      return _keysDown.Contains(key);
    }

    private static void element_KeyDown(object sender, KeyEventArgs e) {
      if (!_keysDown.Contains(e.Key)) {
        _keysDown.Add(e.Key);
      }
    }

    private static void element_KeyUp(object sender, KeyEventArgs e) {
      _keysDown.Remove(e.Key);
    }
  }
}
