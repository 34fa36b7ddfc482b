/*
 * Chooses and spawns the deck for a level index, keeps that deck and the spawned pattern objects,
 * and broadcasts SpawnLevel, LevelSpawned and RespawnLevel events. SpawnLevel picks the debug deck
 * when enabled, else the designed deck at the index, else a generated one; the spawner's callback,
 * registered in Start, later fills currentLevel, which DestroyLevel relies on.
 */
using System.Collections.Generic;
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.Event;
using AlreNor.Tools.Unity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace SausageFlip
{
	public class LevelController : Singleton<LevelController>
	{
		[Header("Debug")]
		[Space (8)]
		[SerializeField]
		private bool useDebugLevel;

		[SerializeField, ShowIf ("useDebugLevel")]
		private PatternDeck debugLevel;

		[SerializeField]
		private bool useDebugPattern;

		[SerializeField, ShowIf ("useDebugPattern")]
		private SceneField debugPattern;

		[Space (8)]
		[Header("References")]
		[Space (8)]
		[SerializeField]
		private PatternSpawner patternSpawner;
		[SerializeField]
		private LevelGenerator levelGenerator;

		[Space (8)]
		[Header("Levels")]
		[Space (8)]
		[SerializeField]
		private int levelIndex;
		[ReadOnly]
		private List<GameObject> currentLevel;

		[SerializeField, ReorderableList]
		private List<PatternDeck> designedLevels;
		[SerializeField, ReadOnly]
		private PatternDeck currentLevelDeck;

		private ComponentListenerRef listenerRef;

		public override void Awake()
		{
			base.Awake();

			
			
			listenerRef = gameObject.AddComponent<ComponentListenerRef>();
		}

		public void Start()
		{
			patternSpawner.OnLevelSpawned.AddListener(patterns => 
			{
				currentLevel = patterns;
				EventDispatcher.Trigger("LevelSpawned", patterns);
			});
		}

		public void NextLevel()
		{

			DestroyLevel();
			// Spawns the level after the one SpawnLevel last spawned (kept in levelIndex).
			SpawnLevel(++levelIndex);

			Singleton<TimeController>.instance.SetTimeScale(1f);
		}

		public void RespawnLevel()
		{
			DestroyLevel();
			// Reuses the stored deck rather than calling SpawnLevel, so a generated level is not
			// regenerated.
			patternSpawner.SpawnLevel(currentLevelDeck);
			EventDispatcher.Trigger("RespawnLevel", levelIndex);
		}

		public void SpawnLevel(int index = 0)
		{
			levelIndex = index;
			if(useDebugLevel && debugLevel != null) {
				currentLevelDeck = debugLevel;
			}
			else {
				// Example: with 5 designed levels, index 2 uses designedLevels[2] unless that slot
				// is empty, while index 7 is generated.
				if(designedLevels.Count > index) {
					if(designedLevels[index] != null) {
						currentLevelDeck = designedLevels[index];
					}
					else {
						currentLevelDeck = levelGenerator.GenerateLevel(index);
					}
				}
				else {
					currentLevelDeck = levelGenerator.GenerateLevel(index);
				}

			}
			

			patternSpawner.SpawnLevel(currentLevelDeck);
			EventDispatcher.Trigger("SpawnLevel", index);
		}

		public void DestroyLevel()
		{
			// Until the first LevelSpawned callback currentLevel is null and this loop throws; the
			// list is not cleared after destroying.
			foreach(var pattern in currentLevel)
			{
				Destroy(pattern.gameObject);
			}
		}

		public PatternDeck GetCurrentLevel() 
		{
			return currentLevelDeck;
		}
	}
}
