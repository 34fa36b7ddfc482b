/*
 * Shows a single live preview of a skin. Each call replaces the previous instance, and a locked
 * skin is shown as a black silhouette with its achievement's description.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinPreview : MonoBehaviour
{
    public RawImage previewRender;
    public GameObject lockedText;
    public Transform skinPreviewSpawnPoint;
    public ParticleSystem particleSystem;

    private GameObject skinPreviewInstance;

    public void InstantiatePreview(PhysicsSkin skin, bool unlocked)
    {
        gameObject.SetActive(true);

        var scriptable = skin.GetScriptable() as MyPlayerSkinScriptable;

        // Only one preview instance exists at a time.
        if (skinPreviewInstance != null) Destroy(skinPreviewInstance);

        // The integer Random.Range gives an extra tilt of -10 to 9 degrees.
        skinPreviewInstance = Instantiate(scriptable.playerPrefab, skinPreviewSpawnPoint.transform.position,
            Quaternion.Euler(0, 0, scriptable.playerPrefab.transform.eulerAngles.z + Random.Range(-10, 10)),
            skinPreviewSpawnPoint.parent);

        // The dash is turned off so the preview cannot be launched.
        skinPreviewInstance.GetComponent<SausageFlip.SausageDash>().enabled = false;
        lockedText.SetActive(!unlocked);

        if (unlocked == true)
            previewRender.color = Color.white;
        else
        {
            previewRender.color = Color.black;
            lockedText.GetComponentInChildren<Text>(true).text = skin.achievement.Description;
        }
    }
}
