namespace BrataRen.Framework.Services.Database {
    /// <summary>
    /// Defines the framework's data-store: readable and writable.
    /// </summary>
    public interface IDataStore : IRDataStore, IWDataStore {
    }
}
