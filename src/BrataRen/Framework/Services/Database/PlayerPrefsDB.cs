/*
 * Stores values in Unity PlayerPrefs under the store's prefix plus the key's ToString text. It
 * also keeps an index of key strings per value type, so a later run can recover each key's type
 * and enumerate keys. The index is saved in five PlayerPrefs entries, one per type, with keys
 * joined by "||"; non-string keys carry a "#T#" suffix naming their type and assembly, so GetKeys
 * can rebuild them with a TypeConverter. ReadKeys loads the index in the constructor and in Awake.
 * Setters write the value and change only the in-memory index, so PersistData, which rewrites the
 * index and saves, must run before new keys can be found on a later run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using UnityEngine;

namespace BrataRen.Framework.Services.Database
{
    public struct EncodedObjectData
    {
        private object key;
        private string encodedData;
        private string TypeInfo;

        private Type Type
        {
            get { return Type.GetType(TypeInfo); }
        }
    }

    public class PlayerPrefsDB : IDataStore, IWDataStore, IRDataStore, IProvider, IListenable<object>
    {
        private const string KEY_FLOAT_KEYS = "database_float_Keys";
        private const string KEY_INT_KEYS = "database_int_Keys";
        private const string KEY_STRING_KEYS = "database_string_Keys";
        private const string KEY_BOOL_KEYS = "database_bool_Keys";
        private const string KEY_LONG_KEYS = "database_long_Keys";

        private const string DELIMETER = "||";
        private const string TYPE_DELIMETER = "#T#";

        /// <summary>
        /// Index of key strings per value type: string keys as plain text, other keys with their
        /// type suffix.
        /// </summary>
        Dictionary<Type, List<string>> keys;
        /// <summary>
        /// Maps plain key text to value type, so GetTypeForKey needs no list scan; DeleteAll also
        /// uses it to find every value to delete.
        /// </summary>
        Dictionary<string, Type> _typeLookupTable;

        /// <summary>
        /// When true, int, float and bool values are written as text, and the getters parse them
        /// back.
        /// </summary>
        private readonly bool _onlyUseStrings;
        /// <summary>
        /// Prepended to every PlayerPrefs name, index entries included, so stores with different
        /// prefixes keep separate keys and indexes.
        /// </summary>
        private readonly string _prefix;

        /// <summary>
        /// Names of the five index entries; WriteKeys writes and deletes only these.
        /// </summary>
        private readonly Dictionary<Type, string> KEYSTORAGE_KEYS = new Dictionary<Type, string>()
        {
            {typeof(float), KEY_FLOAT_KEYS},
            {typeof(int), KEY_INT_KEYS},
            {typeof(string), KEY_STRING_KEYS},
            {typeof(bool), KEY_BOOL_KEYS},
            {typeof(long), KEY_LONG_KEYS}
        };

        private EventBroadcaster<object> _broadcaster = new EventBroadcaster<object>();

        /// <summary>
        /// The index is read at once, so the store answers type lookups before Awake.
        /// </summary>
        public PlayerPrefsDB(bool onlyUseStrings = false, string prefix = "") {
            _onlyUseStrings = onlyUseStrings;
            _prefix = prefix;

            keys = new Dictionary<Type, List<string>>();

            keys[typeof(int)] = new List<string>();
            keys[typeof(long)] = new List<string>();
            keys[typeof(float)] = new List<string>();
            keys[typeof(string)] = new List<string>();
            keys[typeof(bool)] = new List<string>();

            _typeLookupTable = new Dictionary<string, Type>();
            ReadKeys();
        }

        // Reads the registered keys from PlayerPrefs - done for performance reasons, so we don't need to check PlayerPrefs for every key check
        private void ReadKeys() {
            // Type order here decides the lookup table entry when one plain key is listed under
            // several types: the first type read wins.
            foreach (Type t in KEYSTORAGE_KEYS.Keys) {
                if (PlayerPrefs.HasKey(_prefix + KEYSTORAGE_KEYS[t])) {
                    // Empty pieces are dropped, so "a||||b" gives "a" and "b".
                    string[] keysFromString = PlayerPrefs.GetString(_prefix + KEYSTORAGE_KEYS[t]).Split(new string[] { DELIMETER }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string key in keysFromString) {
                        string keyToCheck = key;
                        if (key.Contains(TYPE_DELIMETER)) // Our key exists as an encoded object, we need to instantiate it
                        {
                            object rebuiltObj = RebuildObject(key);
                            if (rebuiltObj == null) // Something went wrong, skip this key
                            {
                                continue;
                            }

                            // The value is stored under the key's plain text, so the encoded entry
                            // is rebuilt and turned back into that text: an int key 5 indexed as
                            // "5#T#System.Int32#T#…" is checked as "5".
                            keyToCheck = SerializeObject(rebuiltObj);
                        }

                        // Index entries whose value no longer exists in PlayerPrefs, and repeated
                        // entries, are left out of the in-memory index and vanish at the next
                        // WriteKeys.
                        if (PlayerPrefs.HasKey(_prefix + keyToCheck) && !keys[t].Contains(key)) {
                            if (!_typeLookupTable.ContainsKey(keyToCheck)) {
                                _typeLookupTable.Add(keyToCheck, t);
                            }

                            // The list keeps the full encoded entry, while the lookup table is
                            // keyed on the plain text.
                            keys[t].Add(key);
                        }
                    }
                }
            }
        }

        // Writes the key list back to PlayerPrefs
        private void WriteKeys() {
            StringBuilder encodedObjestData = new StringBuilder();

            // Every index entry is deleted first, so a type whose list is now empty leaves no
            // stale entry behind.
            foreach (string key in KEYSTORAGE_KEYS.Values) {
                PlayerPrefs.DeleteKey(_prefix + key);
            }

            foreach (Type t in keys.Keys) {
                if (keys[t].Count == 0) {
                    continue; // We have no keys of our type, don't create an entry
                }

                StringBuilder builder = new StringBuilder();

                // For example, "a" and "b" build "a||b||", and the trim below leaves "a||b".
                foreach (string key in keys[t]) {
                    builder.Append(key + DELIMETER);
                }

                builder.Remove(builder.Length - DELIMETER.Length, DELIMETER.Length); // Remove trailing delimeter

                if (KEYSTORAGE_KEYS.ContainsKey(t)) {
                    PlayerPrefs.SetString(_prefix + KEYSTORAGE_KEYS[t], builder.ToString());
                }
                else // The object does not have a discrete storage key, make it part of the general inferred storage
                {
                    encodedObjestData.Append(builder);
                }
            }

            // Write the string keys
            if (encodedObjestData.Length > 0) {
                UpdatePlayerPrefsStringKVPair(KEYSTORAGE_KEYS[typeof(string)], encodedObjestData.ToString());
            }
        }

        /// <summary>
        /// Appends to a stored delimited list, or starts one when the entry is missing or empty:
        /// "a" plus "b" gives "a||b".
        /// </summary>
        private void UpdatePlayerPrefsStringKVPair(string key, string valueToAdd, string delim = DELIMETER) {
            if (!PlayerPrefs.HasKey(_prefix + key) || string.IsNullOrEmpty(PlayerPrefs.GetString(_prefix + key))) {
                PlayerPrefs.SetString(_prefix + key, valueToAdd);
            }
            else {
                string existingVal = PlayerPrefs.GetString(_prefix + key);
                PlayerPrefs.SetString(_prefix + key, existingVal + delim + valueToAdd);
            }
        }

        // Adds a key to our key list, if not already in it
        private void AddKey(Type dataType, object key) {
            if (!keys.ContainsKey(dataType)) {
                keys[dataType] = new List<string>();
            }

            // Index entry: the key's text, plus a type suffix for non-string keys. "coins" stays
            // "coins", while int 5 becomes "5#T#System.Int32#T#" followed by its assembly's full
            // name.
            string keyStr = SerializeObject(key);

            // This is a special object, serialize all the required elements to reconstruct it
            Type keyType = key.GetType();
            if (keyType != typeof(string)) {
                keyStr += GetTypeAndAssemblyString(keyType);
            }

            if (!keys[dataType].Contains(keyStr)) {
                // A key sits in one type's index only, so a new type takes it out of the old one.
                foreach (List<string> l in keys.Values) {
                    l.Remove(keyStr);
                }
                keys[dataType].Add(keyStr);
                // The lookup table is keyed on plain text and is overwritten, so it follows the
                // type of the latest write.
                _typeLookupTable[SerializeObject(key)] = dataType;
            }
        }

        /// <summary>
        /// The list scan matches only entries equal to the given text, which are string keys stored
        /// without a suffix.
        /// </summary>
        private Type GetTypeForKey(string key) {
            if (_typeLookupTable.ContainsKey(key)) {
                return _typeLookupTable[key];
            }

            foreach (Type t in keys.Keys) {
                if (keys[t].Contains(key)) {
                    return t;
                }
            }

            return null;
        }

        private object RebuildObject(string objectDefinition) {
            // Splits an index entry into data, type name and assembly, such as "5", "System.Int32"
            // and the assembly name. The data text is then converted with that type's
            // TypeConverter, using the invariant culture.
            String[] objSplit = objectDefinition.Split(new string[] { TYPE_DELIMETER }, StringSplitOptions.RemoveEmptyEntries);
            string encodedData = objSplit[0];
            string objType = objSplit[1];
            string objAssembly = objSplit[2];

            Type type = Type.GetType(objType + ", " + objAssembly);

            try {
                // If the type cannot be resolved, Type.GetType gives null and GetConverter throws.
                // That failure and any conversion failure are logged and give null.
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                return converter.ConvertFromInvariantString(encodedData);
            }
            catch (Exception e) {
                UnityEngine.Debug.LogError("[PlayerPrefsDB] Something went wrong rebuilding our object! Error: '" + e.Message + "', Stack trace: " + e.StackTrace);
                return null;
            }
        }

        private string GetTypeAndAssemblyString(Type type) {
            // Type.ToString gives the full type name, matching what RebuildObject passes to
            // Type.GetType.
            return TYPE_DELIMETER + type + TYPE_DELIMETER + type.Assembly.FullName;
        }

        private string SerializeObject(object objToSerialize) {
            // This text is both the PlayerPrefs name of a key and the stored form of values. Keys
            // with equal text, such as int 5 and string "5", share one PlayerPrefs entry.
            return objToSerialize.ToString();
        }

        private object DeserializeObject(string encodedObject) {
            return RebuildObject(encodedObject);
        }

        #region IProvider Methods
        public void Awake() {
            // Rereads the index; the Contains checks keep entries already loaded from being
            // doubled.
            ReadKeys();
        }

        public void Start() { }

        public void Destroy() { }
        #endregion

        #region IDataStore Methods
        public object this[object key]
        {
            set
            {
                // A null value throws here, before anything is written.
                Type valueType = value.GetType();
                if (valueType == typeof(int)) {
                    SetInt(key, (int)value);
                }
                else if (valueType == typeof(float)) {
                    SetFloat(key, (float)value);
                }
                else if (valueType == typeof(bool)) {
                    SetBool(key, (bool)value);
                }
                else if (valueType == typeof(long)) {
                    SetLong(key, (long)value);
                }
                else if (valueType == typeof(string)) {
                    SetString(key, value.ToString());
                }
                else {
                    // Other types are saved as text with the type suffix and indexed as strings;
                    // the reading indexer spots the suffix and rebuilds the value.
                    SetString(key, SerializeObject(value) + GetTypeAndAssemblyString(valueType));
                }
            }
        }

        public void SetFloat(object key, float valueToSet, bool flush = false) {
            if (_onlyUseStrings) {
                // In string-only mode the value keeps its type's index but is written as text, so
                // the matching getter has to parse it back.
                AddKey(typeof(float), key);
                PlayerPrefs.SetString(_prefix + SerializeObject(key), SerializeObject(valueToSet));
            }
            else {
                AddKey(typeof(float), key);
                PlayerPrefs.SetFloat(_prefix + SerializeObject(key), valueToSet);
            }

            // Listeners are told before any flush.
            this.FireListeners(key, valueToSet);

            if (flush) {
                // Flushing writes the whole index as well as saving PlayerPrefs.
                PersistData();
            }
        }

        /// <summary>
        /// Longs are always stored as strings, because PlayerPrefs has no long type, and indexed as
        /// longs.
        /// </summary>
        public void SetLong(object key, long valueToSet, bool flush = false) {
            AddKey(typeof(long), key);
            PlayerPrefs.SetString(_prefix + SerializeObject(key), SerializeObject(valueToSet));

            this.FireListeners(key, valueToSet);

            if (flush) {
                PersistData();
            }
        }

        public void SetInt(object key, int valueToSet, bool flush = false) {
            if (_onlyUseStrings) {
                AddKey(typeof(int), key);
                PlayerPrefs.SetString(_prefix + SerializeObject(key), SerializeObject(valueToSet));
            }
            else {
                AddKey(typeof(int), key);
                PlayerPrefs.SetInt(_prefix + SerializeObject(key), valueToSet);
            }

            this.FireListeners(key, valueToSet);

            if (flush) {
                PersistData();
            }
        }

        public void SetString(object key, string valueToSet, bool flush = false) {
            AddKey(typeof(string), key);
            PlayerPrefs.SetString(_prefix + SerializeObject(key), valueToSet);

            this.FireListeners(key, valueToSet);

            if (flush) {
                PersistData();
            }
        }

        public void SetBool(object key, bool valueToSet, bool flush = false) {
            if (_onlyUseStrings) {
                AddKey(typeof(bool), key);
                PlayerPrefs.SetString(_prefix + SerializeObject(key), SerializeObject(valueToSet));
            }
            else {
                AddKey(typeof(bool), key);
                // Bools are stored as 1 or 0, and GetBool reads any other int as false.
                PlayerPrefs.SetInt(_prefix + SerializeObject(key), (valueToSet ? 1 : 0));
            }

            this.FireListeners(key, valueToSet);

            if (flush) {
                PersistData();
            }
        }

        public void Remove(object key) {
            // The lists hold string keys as plain text and other keys with their type suffix.
            List<List<string>> allKeys = new List<List<string>>(keys.Values);

            foreach (List<string> l in allKeys) {
                // Both forms are removed from every list: key 5 takes out "5" and
                // "5#T#System.Int32#T#…".
                if (l.Contains(SerializeObject(key))) {
                    l.Remove(SerializeObject(key));
                }
                l.Remove(SerializeObject(key) + GetTypeAndAssemblyString(key.GetType()));
            }

            // The lookup table entry stays, so a later DeleteAll still deletes this name. The
            // index change reaches disk only with PersistData.
            PlayerPrefs.DeleteKey(_prefix + SerializeObject(key));
        }

        /// <summary>
        /// Encoded entries are rebuilt into key objects and other entries come back as strings; an
        /// entry that fails to rebuild gives a null element.
        /// </summary>
        public object[] GetKeys() {
            List<string> storageKeys = new List<string>();

            List<List<string>> allKeys = new List<List<string>>(keys.Values);

            foreach (List<string> l in allKeys) {
                storageKeys.AddRange(l);
            }

            object[] finalKeys = new object[storageKeys.Count];

            for (int i = 0; i < finalKeys.Length; ++i) {
                if (storageKeys[i].Contains(TYPE_DELIMETER)) {
                    finalKeys[i] = RebuildObject(storageKeys[i]);
                }
                else {
                    finalKeys[i] = storageKeys[i];
                }
            }

            return finalKeys;
        }

        public void PersistData() {
            // The index is written before Save, so both reach disk together.
            WriteKeys();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Deletes each value named in the lookup table, then resets the index to five empty lists
        /// and rewrites the index entries.
        /// </summary>
        public void DeleteAll() {
            // The lookup table holds the plain form of every key, so no encoded key is rebuilt.
            foreach (string key in _typeLookupTable.Keys) {
                PlayerPrefs.DeleteKey(_prefix + key);
            }

            keys.Clear();

            keys[typeof(int)] = new List<string>();
            keys[typeof(long)] = new List<string>();
            keys[typeof(float)] = new List<string>();
            keys[typeof(string)] = new List<string>();
            keys[typeof(bool)] = new List<string>();

            _typeLookupTable = new Dictionary<string, Type>();
            // Only this store's values and key index go, so stores under other prefixes keep theirs.
            WriteKeys();
        }
        #endregion

        #region IRDataStore Methods
        public object this[object key, object defaultValue]
        {
            get
            {
                // An unindexed value that exists in PlayerPrefs still passes HasKey; its type is
                // then null, and it is read through the string branch.
                if (HasKey(key)) {
                    Type type = GetTypeForKey(SerializeObject(key));

                    if (type == typeof(int)) {
                        // A null default is replaced by the type's zero because unboxing null
                        // would throw. A default of another type, such as "x" for an int key,
                        // throws InvalidCastException.
                        if (defaultValue == null) {
                            defaultValue = 0;
                        }
                        return GetInt(key, (int)defaultValue);
                    }
                    else if (type == typeof(float)) {
                        if (defaultValue == null) {
                            defaultValue = 0.0f;
                        }
                        return GetFloat(key, (float)defaultValue);
                    }
                    else if (type == typeof(bool)) {
                        if (defaultValue == null) {
                            defaultValue = false;
                        }
                        return GetBool(key, (bool)defaultValue);
                    }
                    else if (type == typeof(long)) {
                        if (defaultValue == null) {
                            defaultValue = 0L;
                        }
                        return GetLong(key, (long)defaultValue);
                    }
                    else {
                        if (defaultValue == null) {
                            defaultValue = string.Empty;
                        }
                        string storedData = GetString(key, defaultValue.ToString());

                        // Text holding "#T#" is an encoded value written by the object indexer and
                        // is rebuilt into its type. If it matches the default's text, the default
                        // itself is returned.
                        if (storedData.Contains(TYPE_DELIMETER)) {
                            if (storedData == defaultValue.ToString()) {
                                return defaultValue;
                            }

                            return DeserializeObject(storedData);
                        }

                        return storedData;
                    }
                }

                return defaultValue;
            }
        }

        public bool HasKey(object key) {
            // Checks PlayerPrefs itself, not the index, so any value under the prefixed name
            // counts.
            return PlayerPrefs.HasKey(_prefix + SerializeObject(key));
        }

        public float GetFloat(object key, float def) {
            if (!HasKey(key)) {
                return def;
            }

            if (_onlyUseStrings) {
                // Non-numeric text throws FormatException, and nothing here catches it.
                return float.Parse(PlayerPrefs.GetString(_prefix + SerializeObject(key)));
            }
            else {
                return PlayerPrefs.GetFloat(_prefix + SerializeObject(key));
            }
        }

        public long GetLong(object key, long def) {
            if (!HasKey(key)) {
                return def;
            }
            // Longs are read as text and parsed; non-numeric text throws FormatException.
            return long.Parse(GetString(key, string.Empty));
        }

        public int GetInt(object key, int def) {
            if (!HasKey(key)) {
                return def;
            }
            if (_onlyUseStrings) {
                return int.Parse(PlayerPrefs.GetString(_prefix + SerializeObject(key)));
            }
            else {
                return PlayerPrefs.GetInt(_prefix + SerializeObject(key));
            }
        }

        public string GetString(object key, string def) {
            if (!HasKey(key)) {
                return def;
            }
            return PlayerPrefs.GetString(_prefix + SerializeObject(key));
        }

        public bool GetBool(object key, bool def) {
            if (!HasKey(key)) {
                return def;
            }

            if (_onlyUseStrings) {
                // bool.Parse accepts the "True" and "False" text that SerializeObject writes.
                return bool.Parse(PlayerPrefs.GetString(_prefix + SerializeObject(key)));
            }
            else {
                return PlayerPrefs.GetInt(_prefix + SerializeObject(key)) == 1;
            }
        }
        #endregion

        public EventBroadcaster<object> Broadcaster
        {
            get { return _broadcaster; }
        }
    }
}
