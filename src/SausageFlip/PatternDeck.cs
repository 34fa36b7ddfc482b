using System.Collections.Generic;
using UnityEngine;

namespace SausageFlip
{
	[System.Flags]
	public enum PatternDeckTags
	{
		ShowRating = 1
	}

	/// <summary>
	/// A list of level patterns. Generated levels draw from decks unlocked at their index, weighted
	/// by weight.
	/// </summary>
	public class PatternDeck : ScriptableObject
	{
		public enum DrawMode
		{
			Random,
			Shuffle
		}

		public List<GameObject> patterns = new List<GameObject>();
		public int unlockLevel;
		public int weight = 1;
		public PatternDeckTags tags;

		/// <summary>
		/// Patterns not yet drawn in Shuffle mode; refilled once every pattern was drawn.
		/// </summary>
		[System.NonSerialized]
		private List<GameObject> undrawn = new List<GameObject>();

		public void Add(GameObject pattern)
		{
			patterns.Add(pattern);
		}

		public GameObject DrawPattern(DrawMode mode)
		{
			if (mode == DrawMode.Random)
			{
				return patterns[Random.Range(0, patterns.Count)];
			}

			if (undrawn.Count == 0)
			{
				undrawn.AddRange(patterns);
			}

			int index = Random.Range(0, undrawn.Count);
			GameObject pattern = undrawn[index];
			undrawn.RemoveAt(index);
			return pattern;
		}

		public bool HasTag(PatternDeckTags tag)
		{
			return (tags & tag) == tag;
		}
	}
}
