using System.Windows.Browser;

namespace SharpGamer.Silverlight.Kongregate
{
    /// <summary>
    /// Exposes a subset of Kongregate's user services API.
    /// </summary>
    public class UserServices
    {
        ScriptObject _services;

        /// <summary>
        /// Internal use only. This type is created through <see cref="KongregateAPI"/>
        /// </summary>
        internal UserServices(ScriptObject services)
        {
            _services = services;
        }

        /// <summary>
        /// Gets the player's name.
        /// </summary>
        public string Name
        {
            get
            {
                // The script result is cast directly to bool, so a non-boolean return throws.
                if ((bool)_services.Invoke("isGuest"))
                {
                    // Guests are reported under the fixed name "Guest" and the username is not
                    // looked up.
                    return "Guest";
                }
                return _services.Invoke("getUsername").ToString();
            }
        }
    }
}
