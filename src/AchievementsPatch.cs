/*
 * Deletes the saved achievement keys from PlayerPrefs when the component wakes.
 */
using UnityEngine;

public class AchievementsPatch : MonoBehaviour
{
    private void Awake()
    {
        PlayerPrefs.DeleteKey("Sausage_Flip_ACHIEVEMENT_KEYS");
    }
}
