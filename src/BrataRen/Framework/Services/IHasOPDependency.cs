namespace BrataRen.Framework.Services {
    /// <summary>
    /// Defines a provider that depends on another provider.
    /// </summary>
    public interface IHasOPDependency<TProviderType> {
        /// <summary>
        /// Receives the provider of type TProviderType that this one depends on.
        /// </summary>
        void RegisterProvider(TProviderType provider);
    }
}
