/*
 * Maps one ranking entry between JSON and four read-only properties: Init reads user_id, name,
 * rank and score, and ToJSON writes the same four keys from the current values.
 */
using AlreNor.Libs.JSON;
namespace AlreNor.Services.MetaGame.Ranking
{
	/// <summary>
	/// One line of a ranking: the user, their position and their score.
	/// </summary>
	public class UserRank : JSONBasedClass
	{
		public string UserId
		{
			get;
			private set;
		}

		public string Name
		{
			get;
			private set;
		}

		public int Rank
		{
			get;
			private set;
		}

		public int Score
		{
			get;
			private set;
		}

		/// <summary>
		/// The parameterless constructor lets generic helpers such as ConvertIntoList create the
		/// entry before Init fills it.
		/// </summary>
		public UserRank()
		{
		}

		public override void Init(JSONObject json)
		{
			UserId = json["user_id"].AsString;
			Name = json["name"].AsString;
			Rank = json["rank"].AsInt;
			Score = json["score"].AsInt;
		}

		public override JSONObject ToJSON()
		{
			return new JSONObject
			{
				{
					"user_id",
					UserId
				},
				{
					"name",
					Name
				},
				{
					"rank",
					Rank
				},
				{
					"score",
					Score
				}
			};
		}
	}
}
