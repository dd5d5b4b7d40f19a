namespace BrataRen.Framework.Services.Advertising {
    /// <summary>
    /// The events an advertising provider reports to its listeners.
    /// </summary>
    public enum AdEvent {
    }
}
