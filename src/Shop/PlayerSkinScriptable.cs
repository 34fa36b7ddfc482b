/*
 * Base skin asset. Skin.SetScriptable pairs it with a product when name equals the product id,
 * ignoring case.
 */
using UnityEngine;

namespace Shop {
	public abstract class PlayerSkinScriptable : ScriptableObject{
		public string name;
	}
}
