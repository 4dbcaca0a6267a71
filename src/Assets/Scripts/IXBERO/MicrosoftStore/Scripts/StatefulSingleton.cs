/*
 * Keeps a singleton's state inside a shared Storage root, under the key from GetStorageKey(), as a
 * map holding two sub-maps: "dictionary" for values read and written by key, and "fields"
 * mirroring the subclass fields marked with PersistentAttribute. The constructor picks the Storage
 * for GetLifecycle() and loads it. If the key exists, stored field values are copied into the
 * fields; otherwise empty maps are registered and OnNewGameState seeds them. In both cases
 * SyncToStorage joins the storage's OnSync event, so each time that event is raised, field values
 * are copied back through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IXBERO.Storage;

namespace LanvoRix
{
    public abstract class StatefulSingleton<T> : Singleton<T>
        where T : StatefulSingleton<T>, new()
    {
        /// <summary>
        /// Turns a handle cached by ReflectOnPersistentFields back into its FieldInfo during each
        /// sync.
        /// </summary>
        public static FieldInfo GetFieldFromHandle(RuntimeFieldHandle handle)
        {
            return FieldInfo.GetFieldFromHandle(handle);
        }

        private const string DictionaryKey = "dictionary";
        private const string FieldsKey = "fields";

        /// <summary>
        /// Map stored in the storage root under GetStorageKey(). It owns both sub-maps, so changes
        /// to them land in storage without reassigning anything in the root.
        /// </summary>
        private Dictionary<string, object> _persistent;
        private Dictionary<string, object> _persistentDictionary;
        private Dictionary<string, object> _persistentFields;
        /// <summary>
        /// Handles of the fields marked PersistentAttribute, filled on the first sync and reused
        /// afterwards.
        /// </summary>
        private List<RuntimeFieldHandle> _persistentFieldHandles;

        private Storage _storage;
        /// <summary>
        /// True only while OnNewGameState runs, so values seeded there are written without raising
        /// change events.
        /// </summary>
        protected bool _isNewState;

        protected StatefulSingleton()
        {
            // GetLifecycle, GetStorageKey and OnNewGameState are virtual calls made from this base
            // constructor, so they run before the subclass constructor body. Any persistent field
            // that body assigns overwrites the value just loaded into it.
            _storage = Storage.Get(GetLifecycle());
            LoadState();
        }

        protected abstract void OnNewGameState();
        protected abstract string GetStorageKey();
        protected abstract StorageLifecycle GetLifecycle();

        public delegate void ValueChangedHandler(string key, object oldValue, object newValue);
        public event ValueChangedHandler ValueChangedEvent;

        public delegate void AnyValueChangedHandler();
        public event AnyValueChangedHandler AnyValueChangedEvent;

        /// <summary>
        /// Raises the per-key event and then the catch-all one, so AnyValueChangedEvent listeners
        /// also hear every single-key change.
        /// </summary>
        public void FireValueChangedHandler(string key, object oldValue, object newValue)
        {
            if (ValueChangedEvent != null)
            {
                ValueChangedEvent(key, oldValue, newValue);
            }
            if (AnyValueChangedEvent != null)
            {
                AnyValueChangedEvent();
            }
        }

        public void FireAnyValueChangedEvent()
        {
            if (AnyValueChangedEvent != null)
            {
                AnyValueChangedEvent();
            }
        }

        /// <summary>
        ///     Persistent data associated with the current state
        /// </summary>
        public Dictionary<string, object> Persistent
        {
            get
            {
                if (_persistentDictionary == null)
                {
                    if (!_persistent.ContainsKey(DictionaryKey))
                    {
                        _persistent.Add(DictionaryKey, new Dictionary<string, object>());
                    }
                    _persistentDictionary = (Dictionary<string, object>)_persistent[DictionaryKey];
                }
                return _persistentDictionary;
            }
        }

        public virtual object GetValue(string key)
        {
            return GetValue(key, null);
        }

        /// <summary>
        /// Falls back to defaultValue only when the key is absent; a key stored with null returns
        /// null.
        /// </summary>
        public virtual object GetValue(string key, object defaultValue)
        {
            object outValue;
            if (!Persistent.TryGetValue(key, out outValue))
            {
                outValue = defaultValue;
            }
            return outValue;
        }

        public virtual void SetValue(string key, object value)
        {
            // During OnNewGameState values are written unconditionally and no event fires.
            if (_isNewState)
            {
                Persistent[key] = value;

            }
            else
            {
                object oldValue;
                if (!Persistent.TryGetValue(key, out oldValue))
                {
                    oldValue = null;
                }
                // Static Equals treats two nulls as equal and otherwise calls oldValue.Equals, so
                // boxed values must match in type too. A stored int 5 set again to 5 does nothing,
                // but set to 5L it is stored and the event fires. Writing null to an absent key
                // stores nothing.
                if (!Equals(oldValue, value))
                {
                    Persistent[key] = value;

                    OnValueChanged(key, oldValue, value);
                }
            }
        }

        protected virtual void OnValueChanged(string key, object oldValue, object newValue)
        {
            FireValueChangedHandler(key, oldValue, newValue);
        }

        //Sync the current state with the storage
        private void LoadState()
        {
            // An existing entry is cast to Dictionary<string, object>, and any missing sub-map is
            // added so the casts below find one.
            if (_storage.Root.ContainsKey(GetStorageKey()))
            {
                _persistent = (Dictionary<string, object>)_storage.Root[GetStorageKey()];

                if (!_persistent.ContainsKey(DictionaryKey))
                {
                    _persistent[DictionaryKey] = new Dictionary<string, object>();
                }
                _persistentDictionary = (Dictionary<string, object>)_persistent[DictionaryKey];

                if (!_persistent.ContainsKey(FieldsKey))
                {
                    _persistent[FieldsKey] = new Dictionary<string, object>();
                }
                _persistentFields = (Dictionary<string, object>)_persistent[FieldsKey];

                // Loaded values are pushed into the fields before subscribing, so the first OnSync
                // writes back what was read plus later changes.
                SyncToFields();
                _storage.OnSync += SyncToStorage;

            }
            else
            {
                _persistent = new Dictionary<string, object>();
                _persistentFields = new Dictionary<string, object>();
                _persistent[FieldsKey] = _persistentFields;
                _persistentDictionary = new Dictionary<string, object>();
                _persistent[DictionaryKey] = _persistentDictionary;
                // The new map is registered in the root before OnNewGameState, so values seeded
                // there already belong to storage.
                _storage.Root[GetStorageKey()] = _persistent;
                _storage.OnSync += SyncToStorage;

                _isNewState = true;
                OnNewGameState();
                _isNewState = false;
            }
        }

        private void ReflectOnPersistentFields()
        {
            _persistentFieldHandles = new List<RuntimeFieldHandle>();
            Type type = GetType();
            // GetType() is the concrete subclass. With these flags GetFields returns its public
            // and non-public instance and static fields, but not private fields declared on base
            // classes.
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            foreach (FieldInfo field in fields)
            {
                if (field.IsDefined(typeof(PersistentAttribute), false))
                {
                    _persistentFieldHandles.Add(field.GetFieldHandle());
                }
            }
        }

        private Dictionary<string, object> GetFieldsDictionary()
        {
            // LoadState sets _persistentFields in both branches, so this normally returns that
            // cached map unchanged.
            if (_persistentFields == null && !_persistent.ContainsKey(FieldsKey))
            {
                _persistent.Add(FieldsKey, new Dictionary<string, object>());
                _persistentFields = (Dictionary<string, object>)_persistent[FieldsKey];
            }
            return _persistentFields;
        }

        private void SyncToStorage()
        {
            if (_persistentFieldHandles == null)
            {
                ReflectOnPersistentFields();
            }
            if (_persistent != null)
            {
                Dictionary<string, object> fieldsDictionary = GetFieldsDictionary();
                foreach (RuntimeFieldHandle fieldHandle in _persistentFieldHandles)
                {
                    FieldInfo field = GetFieldFromHandle(fieldHandle);
                    // Each field is stored under its bare name and replaced on every sync. For
                    // static fields the instance argument is ignored.
                    fieldsDictionary[field.Name] = field.GetValue(this);
                }
            }
        }

        private void SyncToFields()
        {
            if (_persistentFieldHandles == null)
            {
                ReflectOnPersistentFields();
            }
            if (_persistent != null)
            {
                Dictionary<string, object> fieldsDictionary = GetFieldsDictionary();
                foreach (RuntimeFieldHandle fieldHandle in _persistentFieldHandles)
                {
                    FieldInfo field = GetFieldFromHandle(fieldHandle);
                    // Fields with no stored entry keep their current value. A stored value must be
                    // assignable to the field's type, or FieldInfo.SetValue throws.
                    if (fieldsDictionary.ContainsKey(field.Name))
                    {
                        field.SetValue(this, fieldsDictionary[field.Name]);
                    }
                }
            }
        }
    }
}
