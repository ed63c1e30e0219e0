using System.Collections.Generic;
using System.Windows.Browser;

namespace SharpGamer.Silverlight.Kongregate
{
    /// <summary>
    /// Provides access to statistics APIs.
    /// </summary>
    public class StatServices
    {
        ScriptObject _stats;
        /// <summary>
        /// Internal use only. This type is created through <see cref="KongregateAPI"/>.
        /// </summary>
        internal StatServices(ScriptObject stats)
        {
            _stats = stats;
        }

        /// <summary>
        /// Submits the provided stat.
        /// </summary>
        public void Submit(string statName, int value)
        {
            // The name and value are forwarded unchanged to the script "submit" function, and this
            // method does no validation.
            _stats.Invoke("submit", statName, value);
        }
        /// <summary>
        /// Submits an array of statstics.
        /// </summary>
        public void SubmitArray(Dictionary<string, int> statArray)
        {
            foreach (KeyValuePair<string, int> stat in statArray)
            {
                Submit(stat.Key, stat.Value);
            }
        }
    }
}
