/*
 * Keeps an in-memory copy of every value, grouped by the value's runtime type, and mirrors each
 * write to a list of backing IDataStore instances. All reads come from the in-memory copy alone.
 * SyncDatabases runs from Awake, from Destroy and whenever a backing store is added or removed: it
 * first pushes every local value to each store and persists it, then pulls each store's keys back
 * in through the object indexer. A key sits under at most one type at a time, because every setter
 * clears it from all types before storing. Each setter and the object indexer call FireListeners
 * with the key and new value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Framework.Services.Database
{
    public class MultiBackendDatabase : IDataStore, IWDataStore, IRDataStore, IProvider, IListenable<object>
    {
        /// <summary>
        /// Returned by Broadcaster, the IListenable&lt;object&gt; member.
        /// </summary>
        private EventBroadcaster<object> _broadcaster = new EventBroadcaster<object>();

        /// <summary>
        /// The outer key is the runtime type of a stored value, and the inner map goes from key to
        /// boxed value. The five primitive types are seeded here and in DeleteAll, and the object
        /// indexer adds other types through CheckType.
        /// </summary>
        private Dictionary<Type, Dictionary<object, object>> _localDB;
        /// <summary>
        /// Order matters: during ForeignToLocalSync a later store's value for a shared key
        /// overwrites what an earlier store supplied.
        /// </summary>
        private List<IDataStore> _backEnds;

        /// <summary>
        /// Takes the array entries as given, duplicates included, unlike AddDatabase, which skips a
        /// store already in the list.
        /// </summary>
        public MultiBackendDatabase(IDataStore[] backEndDBs) {
            _localDB = new Dictionary<Type, Dictionary<object, object>>();
            // Seeding these lets the typed setters and getters index the five buckets directly,
            // without CheckType.
            _localDB[typeof(int)] = new Dictionary<object, object>();
            _localDB[typeof(long)] = new Dictionary<object, object>();
            _localDB[typeof(float)] = new Dictionary<object, object>();
            _localDB[typeof(string)] = new Dictionary<object, object>();
            _localDB[typeof(bool)] = new Dictionary<object, object>();

            _backEnds = new List<IDataStore>();
            _backEnds.AddRange(backEndDBs);
        }

        /// <summary>
        /// A new store gets every local value pushed into it and persisted at once. Its own keys
        /// are then pulled into memory and out to the other stores.
        /// </summary>
        public void AddDatabase(IDataStore toAdd) {
            if (!_backEnds.Contains(toAdd)) {
                _backEnds.Add(toAdd);
                SyncDatabases();
            }
        }

        /// <summary>
        /// The removed store keeps whatever it already holds; the sync only re-pushes and re-pulls
        /// the remaining stores.
        /// </summary>
        public void RemoveDatabase(IDataStore toRemove) {
            if (_backEnds.Contains(toRemove)) {
                _backEnds.Remove(toRemove);
                SyncDatabases();
            }
        }

        /// <summary>
        /// Pushing before pulling makes local values win. With "score" = 5 in memory and 3 in a
        /// store, the push writes 5 and the pull reads 5 back; pulling first would replace the 5
        /// with 3.
        /// </summary>
        public void SyncDatabases() {
            Debug.Log("[MultiBackendDatabase] Syncing databases!");
            LocalToForeignSync(true);
            ForeignToLocalSync();
        }

        // Syncs our values. Since they're the latest and greatest, update all the foreign databases with local values
        private void LocalToForeignSync(bool flush = false) {
            if (_localDB.Count > 0) {
                foreach (IDataStore db in _backEnds) {
                    foreach (Type t in _localDB.Keys) {
                        foreach (object o in _localDB[t].Keys) {
                            if (t == typeof(int)) {
                                // Reads back through the typed getter, which parses the stored
                                // value's text. Passing false defers persisting to the single
                                // PersistData call per store below.
                                db.SetInt(o, GetInt(o, default(int)), false);
                            }
                            else if (t == typeof(float)) {
                                db.SetFloat(o, GetFloat(o, default(float)), false);
                            }
                            else if (t == typeof(long)) {
                                db.SetLong(o, GetLong(o, default(long)), false);
                            }
                            else if (t == typeof(bool)) {
                                db.SetBool(o, GetBool(o, default(bool)), false);
                            }
                            else if (t == typeof(string)) {
                                db.SetString(o, GetString(o, string.Empty), false);
                            }
                            else {
                                // Values of other types go through the store's object indexer,
                                // which picks its own way to store them.
                                db[o] = _localDB[t][o];
                            }
                        }
                    }
                    if (flush) {
                        db.PersistData();
                    }
                }
            }
        }

        // Syncs our application memory values. Since local memeory is empty, pull in all the foreign values into local memory
        private void ForeignToLocalSync() {
            foreach (IDataStore db in _backEnds) {
                object[] keys = db.GetKeys();
                foreach (object o in keys) {
                    // Null is skipped because the indexer setter calls GetType on the value and
                    // would throw.
                    if (db[o, null] != null) {
                        // The setter also writes the value to every store, including the one it
                        // came from, and fires listeners, so after the pull all stores hold the
                        // same value for each pulled key.
                        this[o] = db[o, null];
                    }
                }
            }
        }

        private void CheckType(Type typeToCheck) {
            if (!_localDB.ContainsKey(typeToCheck)) {
                _localDB.Add(typeToCheck, new Dictionary<object, object>());
            }
        }

        /// <summary>
        /// Returns the first type whose bucket holds the key, or null. Since the setters keep a key
        /// in one bucket only, the first match is the only match.
        /// </summary>
        private Type GetTypeForKey(object key) {
            foreach (Type t in _localDB.Keys) {
                if (_localDB[t].ContainsKey(key)) {
                    return t;
                }
            }

            return null;
        }

        // Drops the key from every type; a key stored under a new type leaves no old entry behind.
        private void RemoveLocal(object key) {
            foreach (Dictionary<object, object> values in _localDB.Values) {
                values.Remove(key);
            }
        }

        #region IProvider Methods
        /// <summary>
        /// Loads every backing store's values into memory when the service starts.
        /// </summary>
        public void Awake() {
            SyncDatabases();
        }

        public void Start() {
            Debug.Log("[MultiBackendDatabase] Databases set up and ready!");
        }

        /// <summary>
        /// Pushes and persists local values one last time on shutdown.
        /// </summary>
        public void Destroy() {
            SyncDatabases();
        }
        #endregion

        #region IWDataStore Methods
        public void SetFloat(object key, float valueToSet, bool flush = false) {
            // Clearing the key from every bucket first keeps GetTypeForKey from finding an older
            // value: after SetInt("lvl", 2) then SetFloat("lvl", 2.5f), only the float bucket
            // holds "lvl".
            RemoveLocal(key);
            _localDB[typeof(float)][key] = valueToSet;

            // The caller's flush flag goes to each store, so each store decides whether to persist
            // now.
            foreach (IDataStore db in _backEnds) {
                db.SetFloat(key, valueToSet, flush);
            }

            // Listeners hear of the change only after every store has it.
            this.FireListeners(key, valueToSet);
        }
        public void SetLong(object key, long valueToSet, bool flush = false) {
            RemoveLocal(key);
            _localDB[typeof(long)][key] = valueToSet;

            foreach (IDataStore db in _backEnds) {
                db.SetLong(key, valueToSet, flush);
            }

            this.FireListeners(key, valueToSet);
        }

        public void SetInt(object key, int valueToSet, bool flush = false) {
            RemoveLocal(key);
            _localDB[typeof(int)][key] = valueToSet;

            foreach (IDataStore db in _backEnds) {
                db.SetInt(key, valueToSet, flush);
            }

            this.FireListeners(key, valueToSet);
        }

        public void SetString(object key, string valueToSet, bool flush = false) {
            RemoveLocal(key);
            _localDB[typeof(string)][key] = valueToSet;

            foreach (IDataStore db in _backEnds) {
                db.SetString(key, valueToSet, flush);
            }

            this.FireListeners(key, valueToSet);
        }

        public void SetBool(object key, bool valueToSet, bool flush = false) {
            RemoveLocal(key);
            _localDB[typeof(bool)][key] = valueToSet;

            foreach (IDataStore db in _backEnds) {
                db.SetBool(key, valueToSet, flush);
            }

            this.FireListeners(key, valueToSet);
        }

        #endregion

        #region IDataStore Methods
        public void Remove(object key) {
            // Unlike the setters, removal fires no listeners.
            RemoveLocal(key);

            foreach (IDataStore db in _backEnds) {
                db.Remove(key);
            }
        }

        /// <summary>
        /// Keys come out bucket by bucket; len ends equal to keys.Count, so the array is filled
        /// exactly.
        /// </summary>
        public object[] GetKeys() {
            int len = 0;
            List<object> keys = new List<object>();

            foreach (Type t in _localDB.Keys) {
                len += _localDB[t].Keys.Count;
                keys.AddRange(_localDB[t].Keys);
            }

            object[] storedKeys = new object[len];

            keys.CopyTo(storedKeys, 0);

            return storedKeys;
        }

        /// <summary>
        /// Only the backing stores persist; the in-memory copy is rebuilt from them by the next
        /// sync.
        /// </summary>
        public void PersistData() {
            foreach (IDataStore db in _backEnds) {
                db.PersistData();
            }
        }

        public void DeleteAll() {
            // After clearing, the five buckets are reseeded so the typed setters keep working; no
            // listeners fire.
            _localDB.Clear();

            _localDB[typeof(int)] = new Dictionary<object, object>();
            _localDB[typeof(long)] = new Dictionary<object, object>();
            _localDB[typeof(float)] = new Dictionary<object, object>();
            _localDB[typeof(string)] = new Dictionary<object, object>();
            _localDB[typeof(bool)] = new Dictionary<object, object>();

            foreach (IDataStore db in _backEnds) {
                db.DeleteAll();
            }
        }
        #endregion

        public object this[object key]
        {
            set
            {
                // A null value throws here, before the local copy or any store changes.
                Type valueType = value.GetType();

                CheckType(valueType);
                RemoveLocal(key);

                // Stored under the runtime type: a boxed 3 lands in the int bucket, so GetInt
                // finds it.
                _localDB[valueType][key] = value;

                foreach (IDataStore db in _backEnds) {
                    db[key] = value;
                }

                this.FireListeners(key, value);
            }
        }

        public object this[object key, object defaultValue]
        {
            get
            {
                Type type = GetTypeForKey(key);

                // Returns the stored boxed value unconverted; the default is used only when no
                // bucket holds the key.
                return (type != null) ? _localDB[type][key] : defaultValue;
            }
        }

        public bool HasKey(object key) {
            Type type = GetTypeForKey(key);

            return (type != null && _localDB[type].ContainsKey(key));
        }
        /// <summary>
        /// Looks only in the float bucket. A key stored as int 7 makes the lookup throw
        /// KeyNotFoundException, so def comes back rather than 7.
        /// </summary>
        public float GetFloat(object key, float def) {
            try {
                return float.Parse(_localDB[typeof(float)][key].ToString());
            }
            catch {
                return def;
            }
        }
        public long GetLong(object key, long def) {
            try {
                return long.Parse(_localDB[typeof(long)][key].ToString());
            }
            catch {
                return def;
            }
        }
        public int GetInt(object key, int def) {
            try {
                return int.Parse(_localDB[typeof(int)][key].ToString());
            }
            catch {
                return def;
            }
        }
        /// <summary>
        /// A missing key or a stored null both throw inside the try, so def is returned.
        /// </summary>
        public string GetString(object key, string def) {
            try {
                return _localDB[typeof(string)][key].ToString();
            }
            catch {
                return def;
            }
        }
        public bool GetBool(object key, bool def) {
            try {
                // Values in the bool bucket are bools, so their "True" or "False" text parses
                // back.
                return bool.Parse(_localDB[typeof(bool)][key].ToString());
            }
            catch {
                return def;
            }
        }

        public EventBroadcaster<object> Broadcaster
        {
            get { return _broadcaster; }
        }
    }
}
