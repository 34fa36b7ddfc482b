using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Instance is the T found in the scene, or a new GameObject holding a T when there is none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}

/// <summary>
/// Instance is the T found in the scene, a subclass included (T may be abstract); null when there is none.
/// </summary>
public class SerializedSingleton<T> : SerializedMonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
