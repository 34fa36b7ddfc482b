/*
 * Singleton that holds references to the default and the active skin objects and returns the
 * active one.
 */
namespace SausageFlip
{
    using UnityEngine;

    public class SkinController : Singleton<SkinController>
    {
        public GameObject defaultSkin;
        public GameObject activeSkin;

        public GameObject GetActiveSkin()
        {
            return activeSkin;
        }
    }
}
