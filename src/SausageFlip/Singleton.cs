/*
 * Generic MonoBehaviour singleton where the first instance to wake wins and any later duplicate
 * destroys its own GameObject.
 */
namespace SausageFlip
{
    using UnityEngine;

    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T instance { get; private set; }

        /// <summary>
        /// Virtual so subclasses can extend it, but overrides must call base.Awake or the instance
        /// is never registered.
        /// </summary>
        public virtual void Awake()
        {
            if (instance != null)
            {
                Debug.Log("I'm DESTROYING CURRENT SINGLETON : " + typeof(T));
                Destroy(gameObject);
                return;
            }

            instance = this as T;
        }
    }
}
