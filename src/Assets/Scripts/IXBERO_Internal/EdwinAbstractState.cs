/*
 * Gives a MonoBehaviour singleton state kept in a shared Storage root under GetStorageKey(): a
 * "dictionary" sub-map for keyed values and a "fields" sub-map mirroring fields marked
 * PersistentAttribute. Loading happens in Awake, after base.Awake. Stored field values are copied
 * into the object, or, for a new key, empty maps are registered and OnNewGameState seeds values.
 * syncToStorage is attached to the storage's OnSync event at load and detached in OnDestroy;
 * between the two, each raised sync copies field values back through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IXBERO.Storage;
using UnityEngine;
using IXBERO.Core;

namespace LanvoRix
{
    //The state class is used to access persistent data

    public abstract class AbstractState<T> : SingletonMonobehaviour<T>
        where T : AbstractState<T>
    {
        protected abstract void OnNewGameState();
        protected abstract string GetStorageKey();
        protected abstract StorageLifecycle GetLifecycle();

        /// <summary>
        /// Resolves a cached handle back to its FieldInfo for the sync loops.
        /// </summary>
        public static FieldInfo GetFieldFromHandle(RuntimeFieldHandle handle) {
            return FieldInfo.GetFieldFromHandle(handle);
        }

        private const string DictionaryKey = "dictionary";
        private const string FieldsKey = "fields";

        /// <summary>
        /// Map held in the storage root under GetStorageKey(). Both sub-maps live inside it, so
        /// edits to them need no write back to the root.
        /// </summary>
        private Dictionary<string, object> persistent;
        private Dictionary<string, object> persistentDictionary;
        private Dictionary<string, object> persistentFields;
        /// <summary>
        /// Built by the first sync and kept for the object's lifetime.
        /// </summary>
        private List<RuntimeFieldHandle> persistentFieldHandles;

        private Storage storage;
        /// <summary>
        /// Set only around the OnNewGameState call, so SetValue skips the comparison and the events
        /// there.
        /// </summary>
        protected bool isNewState;

        /// <summary>
        /// Does nothing; GetLifecycle and GetStorageKey are first called in Awake.
        /// </summary>
        protected AbstractState() {}

        public delegate void ValueChangedHandler(string key, object oldValue, object newValue);
        public event ValueChangedHandler ValueChangedEvent;

        public delegate void AnyValueChangedHandler();
        public event AnyValueChangedHandler AnyValueChangedEvent;

        public void FireValueChangedHandler(string key, object oldValue, object newValue) {
            if (ValueChangedEvent != null) {
                ValueChangedEvent(key, oldValue, newValue);
            }
            if (AnyValueChangedEvent != null) {
                AnyValueChangedEvent();
            }
        }

        public void FireAnyValueChangedEvent() {
            if (AnyValueChangedEvent != null) {
                AnyValueChangedEvent();
            }
        }

        /// <summary>
        /// Persistent data associated with the current state
        /// </summary>
        protected Dictionary<string, object> Persistent {
            get {
                // Usually already cached by loadState; the lazy branch adds the sub-map if absent
                // before caching it.
                if (persistentDictionary == null) {
                    if (!persistent.ContainsKey(DictionaryKey)) {
                        persistent.Add(DictionaryKey, new Dictionary<string, object>());
                    }
                    persistentDictionary = (Dictionary<string, object>)persistent[DictionaryKey];
                }
                return persistentDictionary;
            }
        }

        protected override void Awake() {
            base.Awake();

            // Storage lookup and loading wait until base.Awake has run, so the base class is set
            // up before OnNewGameState or syncToFields execute.
            storage = Storage.Get(GetLifecycle());
            loadState();
        }

        protected virtual void Start() {}

        protected override void OnDestroy() {
            base.OnDestroy();
            // Clears the per-key listeners. Removing syncToStorage below stops later syncs from
            // reading fields of this destroyed object.
            ValueChangedEvent = null;
            if (storage != null) {
                storage.OnSync -= syncToStorage;
            }
        }

        /// <summary>
        /// Returns the default when the key is absent or the stored object is not a V. Since `is`
        /// does no numeric conversion, a stored int 3 read with GetValue&lt;long&gt;(key, 0L) gives
        /// 0.
        /// </summary>
        public virtual V GetValue<V>(string key, V defaultvalue) {
            V result = defaultvalue;
            object value;
            if (Persistent.TryGetValue(key, out value) && value is V) {
                result = (V)value;
            }
            return result;
        }

        /// <summary>
        /// The default applies only to a missing key; a stored null comes back as null.
        /// </summary>
        public virtual object GetValue(string key, object defaultValue) {
            object outValue;
            if (!Persistent.TryGetValue(key, out outValue)) {
                outValue = defaultValue;
            }
            return outValue;
        }

        public virtual void SetValue(string key, object value) {
            if (isNewState) {
                Persistent[key] = value;

            } else {
                object oldValue;
                if (!Persistent.TryGetValue(key, out oldValue)) {
                    oldValue = null;
                }

                // object.Equals decides whether anything changed, so an equal boxed value of the
                // same type is skipped. For an absent key oldValue is null, so writing null there
                // stores nothing and fires nothing.
                if (!object.Equals(oldValue, value)) {
                    Persistent[key] = value;
                    OnValueChanged(key, oldValue, value);
                }
            }
        }

        protected virtual void OnValueChanged(string key, object oldValue, object newValue) {
            FireValueChangedHandler(key, oldValue, newValue);
        }

        //Sync the current state with the storage
        private void loadState() {
            // An existing entry must be a Dictionary<string, object>; missing sub-maps are created
            // so the casts below succeed.
            if (storage.Root.ContainsKey(GetStorageKey())) {
                persistent = (Dictionary<string, object>)storage.Root [GetStorageKey()];

                if (!persistent.ContainsKey(DictionaryKey)) {
                    persistent[DictionaryKey] = new Dictionary<string, object>();
                }
                persistentDictionary = (Dictionary<string, object>)persistent[DictionaryKey];

                if (!persistent.ContainsKey(FieldsKey)) {
                    persistent[FieldsKey] = new Dictionary<string, object>();
                }
                persistentFields = (Dictionary<string, object>)persistent[FieldsKey];

                // Fields are restored from storage before this object joins the sync event.
                syncToFields();
                storage.OnSync += syncToStorage;

            } else {
                persistent = new Dictionary<string, object>();
                persistentFields = new Dictionary<string, object>();
                persistent[FieldsKey] = persistentFields;
                persistentDictionary = new Dictionary<string, object>();
                persistent[DictionaryKey] = persistentDictionary;
                // The root receives the new map before OnNewGameState, so values seeded there
                // belong to storage at once.
                storage.Root[GetStorageKey()] = persistent;
                storage.OnSync += syncToStorage;

                isNewState = true;
                OnNewGameState();
                isNewState = false;
            }
        }

        private void reflectOnPersistentFields() {
            persistentFieldHandles = new List<RuntimeFieldHandle>();
            System.Type type = this.GetType();
            // Uses the runtime subclass type. These flags cover its public and non-public instance
            // and static fields, but private fields declared on base classes are not returned.
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            foreach (FieldInfo field in fields) {
                if (field.IsDefined(typeof(PersistentAttribute), false)) {
                    persistentFieldHandles.Add(field.GetFieldHandle());
                }
            }
        }

        private Dictionary<string, object> getFieldsDictionary() {
            // loadState sets persistentFields in both branches, so this usually returns the cached
            // map as it is.
            if (persistentFields == null && !persistent.ContainsKey(FieldsKey)) {
                persistent.Add(FieldsKey, new Dictionary<string, object>());
                persistentFields = (Dictionary<string, object>)persistent[FieldsKey];
            }
            return persistentFields;
        }

        private void syncToStorage() {
            if (persistentFieldHandles == null) {
                reflectOnPersistentFields();
            }
            if (persistent != null) {
                Dictionary<string, object> fieldsDictionary = getFieldsDictionary();
                foreach (RuntimeFieldHandle fieldHandle in persistentFieldHandles) {
                    FieldInfo field = GetFieldFromHandle(fieldHandle);
                    // Keyed by the field's bare name, and each sync replaces the stored value with
                    // the current one. The object argument is ignored for static fields.
                    fieldsDictionary[field.Name] = field.GetValue(this);
                }
            }
        }

        private void syncToFields() {
            if (persistentFieldHandles == null) {
                reflectOnPersistentFields();
            }
            if (persistent != null) {
                Dictionary<string, object> fieldsDictionary = getFieldsDictionary();
                foreach (RuntimeFieldHandle fieldHandle in persistentFieldHandles) {
                    FieldInfo field = GetFieldFromHandle(fieldHandle);
                    // Fields absent from the map keep their values; a stored value of an
                    // unassignable type makes FieldInfo.SetValue throw.
                    if (fieldsDictionary.ContainsKey(field.Name)) {
                        field.SetValue(this, fieldsDictionary[field.Name]);
                    }
                }
            }
        }
    }
}
