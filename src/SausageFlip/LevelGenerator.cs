/*
 * Builds a random level as a new PatternDeck: a random start pattern, several middle patterns
 * picked from weighted, unlocked decks, and a random end pattern.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace SausageFlip
{
  public class LevelGenerator : MonoBehaviour
  {
      public PatternDeck startPatterns;
      public PatternDeck endPatterns;
      [ReorderableList]
      public List<PatternDeck> patternDecks;

      public PatternDeck GenerateLevel(int levelIndex)
      {
					PatternDeck patternDeck = ScriptableObject.CreateInstance<PatternDeck>();

					var start = this.startPatterns.DrawPattern(PatternDeck.DrawMode.Random);

					patternDeck.Add(start);
					
					// Between 3 and 5 middle patterns, drawn once.
					int count = Random.Range(3, 6);
					for(int i = 0; i < count; i++)
					{
							patternDeck.patterns.Add(this.PickPattern(levelIndex));
					}

					var end = this.endPatterns.DrawPattern(PatternDeck.DrawMode.Random);

					patternDeck.Add(end);

					return patternDeck;
      }

      public GameObject PickPattern(int levelIndex)
      {
				// Each eligible deck is added weight times, so weights 1 and 3 give chances of 25%
				// and 75%. With no eligible deck the list is empty and the indexing below throws.
				var deckList = new List<PatternDeck>();

				foreach(var deck in this.patternDecks)
				{
						if(deck == null)
								continue;

						// Decks whose unlockLevel is above the index are skipped; a weight of zero
						// or less adds no entries.
						if(levelIndex < deck.unlockLevel)
								continue;
						
						for(int i = 0; i < deck.weight; i++)
								deckList.Add(deck);
				}

				var randomDeck = deckList[Random.Range(0, deckList.Count)];

				return randomDeck.DrawPattern(PatternDeck.DrawMode.Shuffle);
      }
  }
}
