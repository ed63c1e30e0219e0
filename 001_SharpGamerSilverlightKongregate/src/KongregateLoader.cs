/*
 * Registers this object with the page as "KongregateLoader" so page script can call
 * KongregateLoadCallback, which is relayed to .NET code as the KongregateLoaded event.
 */
using System.Windows.Browser;
using System;

namespace SharpGamer.Silverlight.Kongregate
{
    public class KongregateLoader
    {
        /// <summary>
        /// Raised when the Kongregate API has been loaded.
        /// </summary>
        public event EventHandler KongregateLoaded;

        public KongregateLoader()
        {
            HtmlPage.RegisterScriptableObject("KongregateLoader", this);
        }
        [ScriptableMember]
        public void KongregateLoadCallback()
        {
            // If nothing has subscribed yet, the callback is silently dropped.
            if (KongregateLoaded != null)
            {
                KongregateLoaded(this, null);
            }
        }
    }

}
