/*
 * At start, writes the stored LiveOps config string to the log when one is present; the text
 * "null" is the default that means none.
 */
using UnityEngine;

namespace SausageFlip
{
    public class ABTestingPatch : MonoBehaviour
    {
        private void Start()
        {
            string c = PlayerPrefs.GetString("Sausage_Flip_LiveOps", "null");
            if (c != "null")
            {
                Debug.Log("LiveObs config");
                Debug.Log(c);
            }
        }
    }
}
