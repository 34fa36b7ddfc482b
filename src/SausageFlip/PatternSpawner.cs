using System.Collections.Generic;
using AlreNor.Services.DevTools.Event;
using Shop;
using UnityEngine;
using UnityEngine.Events;

namespace SausageFlip
{
	/// <summary>
	/// Builds a deck's patterns end to end, each one starting at the previous one's "End" child,
	/// and spawns the player with the selected skin inside the first.
	/// </summary>
	public class PatternSpawner : MonoBehaviour
	{
		public UnityEvent<List<GameObject>> OnLevelSpawned = new UnityEvent<List<GameObject>>();

		public void SpawnLevel(PatternDeck deck)
		{
			var spawned = new List<GameObject>();
			Vector3 position = transform.position;

			foreach (GameObject pattern in deck.patterns)
			{
				GameObject instance = Instantiate(pattern, position, Quaternion.identity, transform);
				spawned.Add(instance);
				position = instance.transform.Find("End").position;
			}

			var skin = ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance.selected.GetScriptable() as MyPlayerSkinScriptable;
			Transform first = spawned[0].transform;
			// Parented to the first pattern, so the player goes with the level when it is destroyed.
			GameObject player = Instantiate(skin.playerPrefab, first.position, skin.playerPrefab.transform.rotation, first);

			EventDispatcher.Trigger("SpawnPlayer", player);
			OnLevelSpawned.Invoke(spawned);
		}
	}
}
