using System.Collections.Generic;
using BrataRen.Framework.Services;

namespace BrataRen.Framework.Services.Analytics {
    public enum Mode { DEBUG, PROD }; //Environment setting - use PROD for release build only

    /// <summary>
    /// This EventType can clash with UnityEngine.EventType when both namespaces are imported in one
    /// file.
    /// </summary>
    public enum EventType { INSTALL, LOGIN, EVENT, REVENUE };

	/// <summary>
	/// eventData defaults to null, so events can be tracked without extra entries.
	/// </summary>
	public interface IAnalytics: IProvider {

        /// <summary>
        /// Does the logging for revenue made from buyings
        /// </summary>
        /// <param name="amount"></param>
        void TrackRevenue(int amount);

        /// <summary>
        /// A generic event tracking method.
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventData">Additional entries to be logged withing the event</param>
        void TrackEvent(string eventName, Dictionary<string, string> eventData = null);
    }
}
