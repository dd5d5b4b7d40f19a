// Stand-in for the analytics service, which cannot be had here: events and revenue are written
// through Debug.Log instead of being sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.Framework.Services.Analytics {
    public class DebugAnalytics : IAnalytics {
        public void Awake() { }

        public void Start() { }

        public void Destroy() { }

        public void TrackRevenue(int amount) {
            Debug.Log("[Analytics] revenue " + amount);
        }

        public void TrackEvent(string eventName, Dictionary<string, string> eventData = null) {
            string data = eventData == null ? "" : " " + string.Join(" ", eventData.Select(pair => pair.Key + "=" + pair.Value));
            Debug.Log("[Analytics] " + eventName + data);
        }
    }
}
