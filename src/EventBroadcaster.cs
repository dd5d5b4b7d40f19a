using System;
using System.Collections.Generic;

/// <summary>
/// Keeps listeners per key and calls a key's listeners with a value.
/// </summary>
public class EventBroadcaster<TEventKey> {
    private readonly Dictionary<TEventKey, Action<object>> _listeners = new Dictionary<TEventKey, Action<object>>();

    public void AddListener(TEventKey key, Action<object> listener) {
        _listeners.TryGetValue(key, out Action<object> existing);
        _listeners[key] = existing + listener;
    }

    public void Broadcast(TEventKey key, object value) {
        if (_listeners.TryGetValue(key, out Action<object> listeners)) {
            listeners(value);
        }
    }
}

public static class ListenableExtensions {
    /// <summary>
    /// Hands key and value to the listenable's broadcaster.
    /// </summary>
    public static void FireListeners<TEventKey>(this IListenable<TEventKey> listenable, TEventKey key, object value) {
        listenable.Broadcaster.Broadcast(key, value);
    }
}
