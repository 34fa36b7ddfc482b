/*
 * Parses a ranking API response into the list of ranks and the caller's own rank. It writes both
 * back out on top of the base response JSON.
 */
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Request;
using AlreNor.Tools.Extensions;
using System.Collections.Generic;
namespace AlreNor.Services.MetaGame.Ranking
{
	public class RankResponse : APIResponse
	{
		public List<UserRank> Ranks
		{
			get;
			private set;
		}

		public UserRank MyRank
		{
			get;
			private set;
		}

		public RankResponse()
		{
		}

		public override void Init(JSONObject json)
		{
			// The base class parses its shared fields first; this override only adds "ranks" and
			// "my_rank".
			base.Init(json);
			Ranks = JSONExtensions.ConvertIntoList<UserRank>(json["ranks"].AsArray);
			MyRank = JSONExtensions.ConvertInto<UserRank>(json["my_rank"].AsObject, null);
		}

		public override JSONObject ToJSON()
		{
			JSONObject json = base.ToJSON();
			json.Add("ranks", JSONExtensions.ConvertIntoJSONArray<UserRank>(Ranks));
			json.Add("my_rank", JSONExtensions.ToJSONSecure<UserRank>(MyRank));
			return json;
		}

		public override string GetPageIndex(string pageIndexKey = "")
		{
			return base.GetPageIndex(pageIndexKey);
		}
	}
}
