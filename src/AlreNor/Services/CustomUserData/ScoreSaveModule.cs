/*
 * Keeps the current score and one best score per rank id. The score is written out under "score",
 * and the best scores under "BestScores" as an array of {rankId, score} objects. Assigning Score
 * saves at once. Init writes the backing field directly, so loading data does not trigger a save.
 */
using System.Collections.Generic;

using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Cache;

namespace AlreNor.Services.CustomUserData
{
    public class ScoreSaveModule : DataSaveModule
    {
        private Dictionary<string, int> bestScores = new Dictionary<string, int>();
        private int _score;
        public int Score
        { 
            get{ return _score; }
            set
            {
                _score = value;
                // Every assignment, including one that stores the same value again, calls Save.
                Save();
            }
        }

        public ScoreSaveModule() : base(-1, TIME_UNIT.Seconds){}

        public override void Init(JSONObject json)
        {
            // The JSONNode is converted to int implicitly.
            _score = json["score"];

            JSONArray bestScoresJson = json["BestScores"].AsArray;
            bestScores.Clear();

            foreach (var element in bestScoresJson.Children)
            {
                JSONObject obj = element.AsObject;
                // Entries that are not JSON objects yield null from AsObject and are skipped.
                if (obj == null)
                    continue;
                // Dictionary.Add throws if the same rankId appears twice in the loaded array.
                bestScores.Add(obj["rankId"], obj["score"]);
            }
        }

        public override JSONObject ToJSON()
        {
            var json = new JSONObject() {{"score", _score}};
            var array = new JSONArray();

            foreach (var element in bestScores)
            {
                JSONObject obj = new JSONObject();
                obj.Add("rankId", element.Key);
                obj.Add("score", element.Value);
                array.Add(obj);
            }
            json.Add("BestScores", array);

            return json;
        }

        /// <summary>
        /// The old value is overwritten even when the new score is lower. Unlike Score, this method
        /// does not call Save. Example: SetBestScore(50) after SetBestScore(80) leaves "default" at
        /// 50.
        /// </summary>
        public void SetBestScore(int score, string rankId = "default")
        {
            if ( bestScores.ContainsKey(rankId) )
                bestScores.Remove(rankId);

            bestScores.Add(rankId, score);
        }

        public int GetBestScore(string rankId = "default")
        {
            // Returns 0 for a rank id that has never been set.
            return bestScores.ContainsKey(rankId) ? bestScores[rankId] : 0;
        }

        public override void Reset()
        {
            base.Reset();
            _score = 0;
            bestScores = new Dictionary<string, int>();
        }
    }
}
