/*
 * Builds the physics skin shop. Start initialises the base shop, with a callback that previews the
 * selected skin, and initialises achievements. Then it polls until both report ready, fills the
 * shop, refreshes the UI and lays out each blister container. Finally it raises the static isBuilt
 * flag, which ShopBlisterContainer and ShopPageRender wait on.
 */
using AlreNor.Services;
using AlreNor.Services.DevTools.Event;
using AlreNor.Services.MetaGame.Shop;
using Shell.Tools.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Shop;
using UnityEngine.UI.Extensions;

public class PhysicsShopManager : ShopManager<PhysicsPlayerCell, PhysicsSkin>
{
    /// <summary>
    /// Static and set only once the shop is built; other components poll it instead of holding a
    /// reference.
    /// </summary>
    public static bool isBuilt = false;
    public SkinPreview skinPreview;

    private GameObject skinPreviewInstance;

    void Start()
    {
        Init(delegate ()
        {
            skinPreview.InstantiatePreview(selected as PhysicsSkin, true);
        });
        GetComponent<AchievementManager>().Init();

        // Filling the shop needs both the shop data and the achievements, so it waits until both
        // report ready.
        this.Wait(() => { return IsReady() && AchievementManager.Instance.isReady(); }, delegate ()
       {
           FillShop();
           UpdateShopUI();

           // The order matters: positions set the bounds, the render texture uses those bounds,
           // and buttons need the blister list that UpdateChildrenPositions collects.
           foreach (Transform playerCell in playerCellHolder.Values)
           {
               ShopBlisterContainer container = playerCell.GetComponent<ShopBlisterContainer>();

               container.UpdateChildrenPositions();
               container.SetupRenderTexture();
               container.SetupButtons();
           }

           isBuilt = true;
       });
    }

    public void OnOpenShop()
    {
        skinPreview.InstantiatePreview(selected as PhysicsSkin, true);
    }

    public void UnlockAllSkins()
    {
        foreach (Skin<PhysicsPlayerCell, PhysicsSkin> skin in skins)
        {
            // Each skin's product is unlocked in this category with quantity 1 and CURRENCY.NONE.
            ShopController.UnlockShopProduct(CategoryName, skin.product.ProductId, 1, CURRENCY.NONE);
        }
    }
}
