using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.Database {
    /// <summary>
    /// Defines the API for the framework's readable data-store
    /// </summary>
    public interface IRDataStore {

        /// <summary>
        /// Gets the data from storage for a given key, returning default value if it does not exist.
        /// </summary>
        object this[object key, object defaultValue] { get; }

        /// <summary>
        /// Determines whether this data store contains a given key.
        /// </summary>
        /// <returns><c>true</c> if this instance has key the specified key; otherwise, <c>false</c>.</returns>
        /// <param name="key">Key.</param>
        bool HasKey(object key);

        /// <summary>
        /// Gets the float from storage for a given key, with a default fallback
        /// </summary>
        float GetFloat(object key, float def);

        /// <summary>
        /// Gets the long from storage for a given key, with a default fallback
        /// </summary>
        long GetLong(object key, long def);

        /// <summary>
        /// Gets the int from storage for a given key, with a default fallback
        /// </summary>
        int GetInt(object key, int def);

        /// <summary>
        /// Gets the string from storage for a given key, with a default fallback
        /// </summary>
        string GetString(object key, string def);

        /// <summary>
        /// Gets the bool from storage for a given key, with a default fallback
        /// </summary>
        bool GetBool(object key, bool def);
    }
}
