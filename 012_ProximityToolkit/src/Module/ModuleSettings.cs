using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ProximityToolkit.Module
{
    /// <summary>
    /// Event arguments for a module setting update.
    /// </summary>
    [Description("Event arguments for a module setting update.")]
    public class ModuleSettingUpdatedEventArgs
    {
        /// <summary>
        /// Contains the key of the new or updated setting.
        /// </summary>
        public readonly string Key;

        /// <summary>
        /// Contains the value of the new or updated setting.
        /// </summary>
        public readonly string Value;

        /// <summary>
        /// Indicates whether the event handler has saved the update value.
        /// </summary>
        public bool Saved;

        /// <summary>
        /// Saved starts false; a handler sets it to true to report that it has persisted the
        /// change.
        /// </summary>
        public ModuleSettingUpdatedEventArgs(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    /// <summary>
    /// Handles storage and serialization/deserialization of module settings.
    /// </summary>
    [Description("Handles storage and serialization/deserialization of module settings.")]
    public class ModuleSettings : IDisposable
    {
        /// <summary>
        /// Occurs when a module setting is updated.
        /// </summary>
        [Description("Occurs when a module setting is updated.")]
        public event ModuleSettingUpdatedHandler ModuleSettingUpdated;

        /// <summary>
        /// Initializes a new module settings instance.
        /// </summary>
        /// <param name="owner">The module that owns this collection of settings.</param>
        /// <param name="settingdata">The serialized data to populate this collection with.</param>
        public ModuleSettings(IProximityInputModule owner, string settingdata)
        {
            this.owner = owner;
            // Clear inside FromString raises an update signal; if a handler is already attached it
            // would see that before any settings are loaded.
            FromString(settingdata);
        }

        public void Dispose()
        {
            ModuleSettingUpdated = null;
        }

        /// <summary>
        /// Gets or sets the value of a setting.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <returns>The value of the setting.</returns>
        [Description("Gets or sets the value of a setting.")]
        public string this[string key]
        {
            get
            {
                // A missing key reads as an empty string rather than throwing, so callers cannot
                // tell an absent setting from one stored as empty.
                if (!setting.ContainsKey(key))
                {
                    return "";
                }
                return setting[key];
            }
            set
            {
                // The setter adds or overwrites without the empty-key check that Add performs.
                setting[key] = value;
                SignalUpdate(key, value);
            }
        }

        /// <summary>
        /// Gets the module that owns this collection of settings.
        /// </summary>
        [Description("The ProximityInputModule that owns this collection of settings.")]
        public IProximityInputModule Owner
        {
            get { return owner; }
        }

        #region Setting modification methods

        private void SignalUpdate(string key, string value)
        {
            // Any change marks the collection dirty; after a handler runs, the flag becomes
            // whatever the handler reported in Saved, so a handler that saves clears it.
            modified = true;
            // While updating, handlers are not called and modified stays true until EndUpdate
            // raises one combined signal.
            if (!isupdating && ModuleSettingUpdated != null)
            {
                ModuleSettingUpdatedEventArgs e = new ModuleSettingUpdatedEventArgs(key, value);
                ModuleSettingUpdated(this, e);
                modified = e.Saved;
            }
        }

        /// <summary>
        /// Adds a new key/value pair to the collection.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="value">The value of the setting.</param>
        [Description("Adds a new key/value pair to the collection.")]
        public void Add(string key, string value)
        {
            if (key == String.Empty)
            {
                throw new ArgumentException("Key cannot be empty.");
            }
            if (setting.ContainsKey(key))
            {
                // An existing key is left unchanged and no update is signalled; the indexer must
                // be used to overwrite.
                return;
            }

            setting.Add(key, value);
            SignalUpdate(key, value);
        }

        /// <summary>
        /// Removes a setting from the collection.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        [Description("Removes a setting from the collection.")]
        public void Remove(string key)
        {
            setting.Remove(key);
            SignalUpdate(key, "");
        }

        /// <summary>
        /// Clears all settings from the collection.
        /// </summary>
        [Description("Clears all settings from the collection.")]
        public void Clear()
        {
            setting.Clear();
            // An empty key and value signal a bulk change rather than a change to one setting;
            // EndUpdate uses the same form.
            SignalUpdate("", "");
        }

        #endregion

        #region String serialization/deserialization

        /// <summary>
        /// Escapes separator characters.
        /// </summary>
        /// <param name="str">The string to escape.</param>
        /// <returns>An escaped string.</returns>
        [Description("Escapes separator characters.")]
        public static string Escape(string str)
        {
            // The percent sign must be escaped first, or the percent signs introduced by the later
            // replacements would be escaped again.
            string result = str.Replace("%", "%37");
            result = result.Replace(":", "%3A");
            result = result.Replace(",", "%2C");
            result = result.Replace("(", "%28");
            result = result.Replace(")", "%29");
            result = result.Replace("|", "%7C");
            return result;
        }

        public static string Unescape(string str)
        {
            string result = str;
            result = result.Replace("%3A", ":");
            result = result.Replace("%2C", ",");
            result = result.Replace("%28", "(");
            result = result.Replace("%29", ")");
            result = result.Replace("%7C", "|");
            // Percent is restored last, the reverse of Escape, so an escaped literal such as
            // "%373A" comes back as "%3A" and not ":".
            return result.Replace("%37", "%");
        }

        /// <summary>
        /// Puts the collection into update mode.
        /// </summary>
        [Description("Puts the collection into update mode.")]
        public void BeginUpdate()
        {
            if (isupdating)
            {
                // Update mode does not nest; a second BeginUpdate before EndUpdate throws.
                throw new Exception("BeginUpdate without EndUpdate in ModuleSettings.");
            }
            isupdating = true;
        }

        /// <summary>
        /// Takes the collection out of update mode.
        /// </summary>
        [Description("Takes the collection out of update mode.")]
        public void EndUpdate()
        {
            if (!isupdating)
            {
                throw new Exception("EndUpdate without BeginUpdate in ModuleSettings.");
            }
            isupdating = false;
            // Update mode is cleared before signalling, otherwise the final notification would be
            // suppressed as well.
            SignalUpdate("", "");
        }

        /// <summary>
        /// Serializes this collection as a string.
        /// </summary>
        /// <returns>The serialized collection.</returns>
        [Description("Serializes this collection as a string.")]
        public override string ToString()
        {
            // Format: "|ID(key:value,key:value)". Keys and values are escaped, so separators
            // inside them cannot split the record, for example "|3(port:80,host:a%3Ab)".
            string result = "|" + owner.ID.ToString() + "(";
            foreach (string key in setting.Keys)
            {
                result += Escape(key) + ":" + Escape(setting[key]) + ",";
            }
            // With no settings, the trailing trim leaves "|ID()".
            return result.TrimEnd(new char[] { ',' }) + ")";
        }

        /// <summary>
        /// Deserializes the collection from a string.
        /// </summary>
        /// <param name="str">The string to serialize.</param>
        [Description("Deserializes the collection from a string.")]
        private void FromString(string str)
        {
            Clear();

            // One string may hold blocks for several modules; only the block whose ID matches the
            // owner is read, and the rest are ignored.
            foreach (string o in str.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] a = o.Split(new char[] { '(' }, 2);
                if (a[0].Equals(Owner.ID.ToString()))
                {
                    foreach (string b in a[1].TrimEnd(new char[] {')'}).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] c = b.Split(new char[] { ':' }, 2);
                        // A duplicate key in the data makes Dictionary.Add throw, and an entry
                        // with no colon fails on c[1].
                        setting.Add(Unescape(c[0]), Unescape(c[1]));
                    }
                }
            }
            // Freshly loaded settings count as unmodified, overriding the flag set by the Clear
            // call above.
            modified = false;
        }

        #endregion

        #region Methods to be called only by the module

        /// <param name="key">The key of the setting.</param>
        /// <param name="value">The value of the setting.</param>
        [Description("Initializes a module setting.")]
        internal void Define(string key, string value)
        {
            // Define only supplies a default; a value already loaded from saved data is kept.
            if (!setting.ContainsKey(key))
            {
                Add(key, value);
            }
        }

        #endregion

        private Dictionary<string, string> setting = new Dictionary<string, string>();
        private IProximityInputModule owner;
        private bool modified = false;      //ensures we can perform save operations only when settings have changed
        private bool isupdating = false;    //allows us to suppress messages until after a full setting update (consisting of several calls) is complete
    }
}
