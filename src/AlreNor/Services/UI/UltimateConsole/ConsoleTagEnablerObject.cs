/*
 * A ScriptableObject that stores an enabled flag for each ShellLog.LogSource as a serializable
 * list of TagEnabler entries, plus one flag covering custom string tags. EnableTag, GetTags,
 * IsTagEnabled and AreCustomTagsEnabled build the list on first use through CreateDictionary.
 * CreateDictionary adds every enum value as disabled and turns custom tags on. GetTag and SetTag
 * need the list to exist already.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using ConsoleUtilities;

namespace AlreNor.Services.UI.UltimateConsole
{
    public class ConsoleTagEnablerObject : ScriptableObject
    {
        /// <summary>
        /// Serializable so Unity can store the per-source flags inside the asset.
        /// </summary>
        [Serializable]
        public class TagEnabler
        {
            public ShellLog.LogSource source;
            public bool enabled;
            public TagEnabler(ShellLog.LogSource source, bool enabled = false)
            {
                this.source = source;
                this.enabled = enabled;
            }
        }
        
        /// <summary>
        /// Null until CreateDictionary runs, unless the asset was saved with data.
        /// </summary>
        public List<TagEnabler> TagsEnabled;

        public readonly string CustomFlagKey = "CUSTOM_FLAGS_ENABLED";
        public bool CustomTagsEnabled = true;

        public ConsoleTagEnablerObject()
        {
            
        }

        public void EnableTag(ShellLog.LogSource tag, bool enabled)
        {
            if (TagsEnabled == null)
                CreateDictionary();

            SetTag(tag, enabled);
        }

        public Dictionary<ShellLog.LogSource , bool> GetTags()
        {
            if (TagsEnabled == null)
                CreateDictionary();

            Dictionary<ShellLog.LogSource, bool> dic = new Dictionary<ShellLog.LogSource, bool>();

            foreach (TagEnabler tagEnabler in TagsEnabled)
            {
                // Assigning through the indexer means a duplicated source takes the value of its
                // last entry.
                dic[tagEnabler.source] = tagEnabler.enabled;
            }

            return dic;
        }
        
        public bool IsTagEnabled(ShellLog.LogSource tag)
        {
            if (TagsEnabled == null)
                CreateDictionary();

            var tagEnabler = GetTag(tag);

            // A source that is not in the stored list reads as disabled.
            if (tagEnabler == null)
                return false;

            return tagEnabler.enabled;
        }

        public bool AreCustomTagsEnabled()
        {
            if (TagsEnabled == null)
                CreateDictionary();
            return CustomTagsEnabled;
        }

        /// <summary>
        /// Replaces any existing list, discarding every saved flag, and turns custom tags back on.
        /// </summary>
        public void CreateDictionary()
        {
            TagsEnabled = new List<TagEnabler>();
            CustomTagsEnabled = true;

            //Initialize the flags to false
            foreach (ShellLog.LogSource flag in Enum.GetValues(typeof(ShellLog.LogSource)).Cast<ShellLog.LogSource>())
            {
                SetTag(flag, false);
            }
        }

        public TagEnabler GetTag(ShellLog.LogSource source)
        {
            // A linear scan that returns the first matching entry or null.
            foreach (TagEnabler tagEnabler in TagsEnabled)
            {
                if (tagEnabler.source == source)
                    return tagEnabler;
            }

            return null;
        }
        
        /// <summary>
        /// Updates the existing entry in place, or appends a new one when the source is not
        /// present.
        /// </summary>
        public void SetTag(ShellLog.LogSource source, bool enabled = false)
        {
            var tag = GetTag(source);

            if (tag != null)
            {
                tag.enabled = enabled;
            }
            else
            {
                TagsEnabled.Add(new TagEnabler(source, enabled));
            }
        }
    }
}
