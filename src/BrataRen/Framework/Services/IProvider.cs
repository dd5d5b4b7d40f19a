namespace BrataRen.Framework.Services {
    /// <summary>
    /// Defines the lifecycle of a service provider.
    /// </summary>
    public interface IProvider {
        /// <summary>
        /// Every provider must implement all three hooks, even when one has nothing to do.
        /// </summary>
        void Awake();
        void Start();
        void Destroy();
    }
}
