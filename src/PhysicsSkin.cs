/*
 * A physics skin. Activating it refreshes the shop preview and broadcasts the unlock, and its
 * scriptable's type chooses the shop page it appears on.
 */
using UnityEngine;
using Shop;
using AlreNor.Services.DevTools.Event;

public class PhysicsSkin : Skin<PhysicsPlayerCell, PhysicsSkin>
{
    public override void OnActivate(System.Action a = null)
    {
        (ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance as PhysicsShopManager).skinPreview.InstantiatePreview(this, true);

        // Broadcast with the product name so listeners can react to the unlock.
        EventDispatcher.Trigger("UnlockSkin", product.Name);

        if (a != null) a();
    }

    public override SkinType GetType()
    {
        return ((MyPlayerSkinScriptable)GetScriptable()).type;
    }

    /// <summary>
    /// Rewarded skins go to page 0 and Default skins to page 1; any other type falls back to page
    /// 0.
    /// </summary>
    public override int GetPageIndex()
    {
        SkinType type = GetType();

        if (type == SkinType.Rewarded)
            return 0;
        else if (type == SkinType.Default)
            return 1;
        else
            return 0;
    }
}
