/// <summary>
/// Exposes an EventBroadcaster parameterized by the event key type TEventKey.
/// </summary>
public interface IListenable<TEventKey> {
    EventBroadcaster<TEventKey> Broadcaster { get; }
}
