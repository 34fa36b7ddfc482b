/*
 * Sets up one shop blister on Start. It tints the packaging with the skin's colour and spawns the
 * skin prefab inside, with a small random tilt. The sausage idles through SausageImpulse while its
 * dash is turned off.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public class ShopBlister : MonoBehaviour
{
    public SpriteRenderer packagingBack;
    public List<SpriteRenderer> elementsToColorize;
    public Transform skinSpawnPoint;
    [ReadOnly] public PhysicsPlayerCell cell;
    [ReadOnly] public MyPlayerSkinScriptable skinData;

    void Start()
    {
        cell = GetComponent<PhysicsPlayerCell>();
        // The skin data comes from the PhysicsPlayerCell on the same object.
        skinData = cell.skin.GetScriptable() as MyPlayerSkinScriptable;

        foreach (var element in elementsToColorize)
        {
            element.color = skinData.packagingColor;
        }

        // The integer Random.Range excludes its maximum, so the extra tilt is -2 to 1 degrees.
        var go = Instantiate(skinData.playerPrefab, skinSpawnPoint.position, Quaternion.Euler(0, 0, skinData.playerPrefab.transform.eulerAngles.z + Random.Range(-2, 2)), transform);

        go.transform.localScale = Vector3.one * 1.18f;
        go.AddComponent<SausageImpulse>();

        go.GetComponent<SausageFlip.SausageDash>().enabled = false;
    }
}
