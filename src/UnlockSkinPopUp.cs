/*
 * Pushes glowAmount into the blister material's _Amount property every frame and whenever an
 * inspector value changes.
 */
using UnityEngine;

public class UnlockSkinPopUp : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float glowAmount = 0.0f;
    public Material blisterMaterial;

    void Update()
    {
        if (blisterMaterial != null) blisterMaterial.SetFloat("_Amount", glowAmount);
    }

    void OnValidate()
    {
        if (blisterMaterial != null) blisterMaterial.SetFloat("_Amount", glowAmount);
    }

    /// <summary>
    /// Sets the value back to 0 on quit so the shared material does not keep the glow.
    /// </summary>
    void OnApplicationQuit()
    {
        if (blisterMaterial != null) blisterMaterial.SetFloat("_Amount", 0.0f);
    }
}
