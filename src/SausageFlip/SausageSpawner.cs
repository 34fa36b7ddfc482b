using Shell.Tools.Extensions;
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

		void Start()
		{
			// The selected skin is known once the shop has read its category.
			this.Wait(() => ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance.selected != null, Respawn);
		}

		public void Respawn()
		{
			if (instance != null) Destroy(instance);

			var skin = ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance.selected.GetScriptable() as MyPlayerSkinScriptable;
			instance = Instantiate(skin.playerPrefab, transform.position, skin.playerPrefab.transform.rotation, transform);
			instance.GetComponent<SausageDash>().enabled = false;
		}
	}
}
