/*
 * Tracks which shop items are unlocked and which one unlocked item is active. Activate refuses ids
 * that are not unlocked. Unlock never adds the same id twice. The list exists only after Reset
 * runs, so Reset must come before Init, Unlock or Activate. ToJSON leaves out "active_element"
 * when nothing is active and "unlocked_elements" when the list is empty.
 */
using System.Collections.Generic;
using System.Linq;

using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Cache;

namespace AlreNor.Services.CustomUserData
{
    public class ShopSaveModule : DataSaveModule
    {
        private string activeElement;
        private List<string> unlockedElements;

        public string Activated
        {
            get { return activeElement; }
        }

        public ShopSaveModule() : base(-1, TIME_UNIT.Milliseconds)
        {
        }

        public bool IsActive(string id)
        {
            // With no active element, every id reads as inactive.
            if ( activeElement == null)
                return false;

            return activeElement.Equals(id);
        }

        public bool IsUnlocked(string id)
        {
            // Guards against the list not yet being created by Reset.
            if ( unlockedElements == null || unlockedElements.Count == 0)
                return false;

            return unlockedElements.Contains(id);
        }

        public void Unlock(string id)
        {
            if ( unlockedElements.Contains(id) )
                return;

            unlockedElements.Add(id);
        }

        public void Activate(string id)
        {
            // An id that is not unlocked is silently ignored and the previous active element
            // stays.
            if (!unlockedElements.Contains(id))
                return;
            
            activeElement = id;
        }
        
        
        
        public override void Reset()
        {
            base.Reset();
            activeElement = null;
            // Replacing the list here is what lets Init append without leaving stale ids behind.
            unlockedElements = new List<string>();
        }

        public override void Init(JSONObject json)
        {
            activeElement = json["active_element"].AsString;

            JSONArray unlockedArray = json["unlocked_elements"].AsArray;
            // Init appends to the existing list without clearing it, so it relies on Reset having
            // run just before.
            foreach (var node in unlockedArray.Children)
            {
                unlockedElements.Add(node.AsString);
            }
        }

        public override JSONObject ToJSON()
        {
            var json = new JSONObject();
            
            if ( activeElement != null )
                json.Add("active_element", activeElement);
            
            if ( unlockedElements != null && unlockedElements.Count > 0 )
            {
                var array = new JSONArray();
                foreach (var id in unlockedElements)
                {
                    array.Add(id);
                }
                
                json.Add("unlocked_elements", array);
            }

            return json;
        }
    }
}
