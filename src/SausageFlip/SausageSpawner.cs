using Shop;
using UnityEngine;

namespace SausageFlip
{
	/// <summary>
	/// Shows a still copy of the selected skin on the home screen.
	/// </summary>
	public class SausageSpawner : MonoBehaviour
	{
		private GameObject instance;

		public void Respawn()
		{
			if (instance != null) Destroy(instance);

			var skin = ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance.selected.GetScriptable() as MyPlayerSkinScriptable;
			instance = Instantiate(skin.playerPrefab, transform.position, skin.playerPrefab.transform.rotation, transform);
			instance.GetComponent<SausageDash>().enabled = false;
		}
	}
}
