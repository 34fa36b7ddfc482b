/*
 * Skin whose type, and so its page, comes from its MyPlayerSkinScriptable asset.
 */
using System;
using AlreNor.Services.MetaGame.Shop;
using UnityEngine;
using Shop;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using AlreNor.Services.MetaGame.Achievements;
using AlreNor.Libs.JSON;

public class MySkin : Shop.Skin<MyPlayerCell, MySkin> {
	public MySkin() { }

	/// <summary>
	/// Must call the callback, because Skin.Select resolves its promise only from inside it.
	/// </summary>
	public override void OnActivate(Action a = null) {
		Debug.LogWarning(name + " has been activated");
		if (a != null) a();
	}

	public override SkinType GetType() {
		return ((MyPlayerSkinScriptable)GetScriptable()).type;
	}

	public override int GetPageIndex() {
		return (int) GetType();
	}
}
