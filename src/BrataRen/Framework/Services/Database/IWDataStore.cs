namespace BrataRen.Framework.Services.Database {
    /// <summary>
    /// Defines the API for the framework's writable data-store
    /// </summary>
    public interface IWDataStore {

        /// <summary>
        /// Sets the value for the give key
        /// </summary>
        object this[object key] { set; }

        /// <summary>
        /// Sets the float value for the given key.
        /// </summary>
        void SetFloat(object key, float valueToSet, bool flush = false);

        /// <summary>
        /// Sets the long value for the given key.
        /// </summary>
        void SetLong(object key, long valueToSet, bool flush = false);

        /// <summary>
        /// Sets the int value for the given key.
        /// </summary>
        void SetInt(object key, int valueToSet, bool flush = false);

        /// <summary>
        /// Sets the string value for the given key.
        /// </summary>
        void SetString(object key, string valueToSet, bool flush = false);

        /// <summary>
        /// Sets the bool value for the given key.
        /// </summary>
        void SetBool(object key, bool valueToSet, bool flush = false);

        /// <summary>
        /// Removes a given key from the data store.
        /// </summary>
        void Remove(object key);

        /// <summary>
        /// Deletes everything from the data store.
        /// </summary>
        void DeleteAll();

        /// <summary>
        /// Gets the keys for the dataStore
        /// </summary>
        /// <returns>The keys.</returns>
        object[] GetKeys();

        /// <summary>
        /// Persists the data to the storage system. 
        /// Need to call this method after modifying a dataStore if data needs to be stored after that method
        /// </summary>
        void PersistData();
    }
}
