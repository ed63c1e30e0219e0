using System;
using System.Windows.Browser;

namespace SharpGamer.Silverlight.Kongregate
{
    /// <summary>
    /// Provides access to Kongregate APIs for a SharpGamer game.
    /// </summary>
    public class KongregateAPI
    {
        //API: http://www.kongregate.com/forums/65-kongregate-couch/topics/622394896-1.5v-js-api-announcements-2011-07-22
        //API User Information: http://www.kongregate.com/developer_center/docs/client-api/user-information
        //API Stat Submit: http://www.kongregate.com/developer_center/docs/client-api/stat-submit
        //API High Scores: http://www.kongregate.com/developer_center/docs/client-api/high-scores

        private static KongregateAPI instance;
        
        /// <summary>
        /// Retrieves a singleton handle to the Kongregate API services.
        /// </summary>
        public static KongregateAPI Instance
        {
            get
            {
                // Creation is lazy and unsynchronized, and constructing the instance starts the
                // script loading.
                if (instance == null)
                {
                    instance = new KongregateAPI();
                }
                return instance;
            }
        }

        bool _loaded = false;
        /// <summary>
        /// Raised when the Kongregate API is loaded.
        /// </summary>
        public event EventHandler LoadCompleted;

        ScriptObject kongAPI;
        UserServices userServices;
        StatServices statServices;
        KongregateLoader loader;

        private KongregateAPI()
        {
            // Creating the loader registers it as a scriptable object, which the script callback
            // below relies on.
            loader = new KongregateLoader();
            loader.KongregateLoaded += new EventHandler(loader_KongregateLoaded);
            // Builds a JavaScript helper that holds a reference to this plugin and passes
            // kongregateAPI.loadAPI a callback which calls back into managed code through the
            // "KongregateLoader" scriptable name. The loader must already be registered, so it is
            // created first.
            ScriptObject loaderCallbackCreator = HtmlPage.Window.Eval("({ createCallback: function(plugin) { var pluginReference = plugin; kongregateAPI.loadAPI(function() { pluginReference.content.KongregateLoader.KongregateLoadCallback(); });}})") as ScriptObject;
            // HtmlPage.Plugin is handed to the script so the callback can reach the plugin's
            // content object once loading finishes.
            loaderCallbackCreator.Invoke("createCallback", new object[] { HtmlPage.Plugin });
        }

        /// <summary>
        /// Runs when the page script reports the API has loaded, and only after that can the script
        /// objects below be fetched.
        /// </summary>
        void loader_KongregateLoaded(object sender, EventArgs e)
        {
            // The flag is set before the services are built, so Loaded can report true while Stats
            // and User still throw.
            _loaded = true;
            ScriptObject kongAPIObject = HtmlPage.Window.GetProperty("kongregateAPI") as ScriptObject;
            // getAPI returns the object whose "services" and "stats" properties back the two
            // wrappers.
            kongAPI = kongAPIObject.Invoke("getAPI") as ScriptObject;
            ScriptObject userServicesObject = kongAPI.GetProperty("services") as ScriptObject;
            ScriptObject statServicesObject = kongAPI.GetProperty("stats") as ScriptObject;
            userServices = new UserServices(userServicesObject);
            statServices = new StatServices(statServicesObject);
            
            if (LoadCompleted != null)
            {
                // The singleton is passed as the sender and no event data is supplied. Handlers
                // attached after this point will not be called for this load.
                LoadCompleted(Instance, null);
            }
        }

        static System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

        #region Public properties

        /// <summary>
        /// Access to Kongregate stat-related services.
        /// </summary>
        public StatServices Stats
        {
            get
            {
                // Stays null until the load callback runs, so callers should check Loaded first.
                if (statServices == null)
                {
                    throw new InvalidOperationException("The Kongregate API must be loaded before using stat services.");
                }
                return statServices;
            }
        }
        /// <summary>
        /// Access to Kongregate user-related services.
        /// </summary>
        public UserServices User
        {
            get
            {
                if (userServices == null)
                {
                    throw new InvalidOperationException("The Kongregate API must be loaded before requesting user services.");
                }
                return userServices;
            }
        }
        /// <summary>
        /// Determines whether the player has connected to Kongregate. 
        /// </summary>
        /// <remarks>
        /// Plugins can still use Kongregate services if the player isn't connected:
        /// Guest names are reported for players who aren't marked. Stats include
        /// a (Guest) in the activity tabe, and are associated with the player's
        /// guest ID.
        /// </remarks>
        public bool Connected
        {
            get
            {
                // A guest is not connected, though the API is loaded and its services work.
                return _loaded && !(bool)(kongAPI.GetProperty("services") as ScriptObject).Invoke("isGuest");
            }
        }
        /// <summary>
        /// Determines whether the Kongregate API has been loaded yet.
        /// </summary>
        /// <remarks>
        /// Plugins should always verify that the Kongregate API is loaded
        /// before attempting to use it.
        /// </remarks>
        public bool Loaded
        {
            get
            {
                return _loaded;
            }
        }
        #endregion

    }
}
