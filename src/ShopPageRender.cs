/*
 * Once the shop is built, resizes this RawImage to the width of its great-grandparent rect while
 * keeping the texture's aspect ratio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPageRender : MonoBehaviour
{
    private RawImage image;

    IEnumerator Start()
    {
        yield return new WaitUntil(() => PhysicsShopManager.isBuilt);
        // Waits one more frame after the shop is built before reading the texture size.
        yield return null;
        
        image = GetComponent<RawImage>();

        // For example, a parent 1080 wide and a 540 by 810 texture give ratio 2 and a size of 1080
        // by 1620.
        var ratio = transform.parent.parent.parent.GetComponent<RectTransform>().sizeDelta.x / image.texture.width;
        image.rectTransform.sizeDelta = new Vector2(image.texture.width, image.texture.height) * ratio;
    }
}
