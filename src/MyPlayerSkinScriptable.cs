/*
 * Skin asset whose type decides which holder and page a MySkin cell goes to.
 */
using Shop;
using UnityEngine;
using SausageFlip;

[CreateAssetMenu(menuName = "PlayerSkin")]
public class MyPlayerSkinScriptable : PlayerSkinScriptable {
	public GameObject playerPrefab;
	public SkinType type;
	public Color packagingColor;
}
