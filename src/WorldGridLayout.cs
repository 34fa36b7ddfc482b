/*
 * Logs the renderer bounds of each child's first child, both on Start and from an inspector
 * button; Update is empty.
 */
using UnityEngine;
using NaughtyAttributes;

public class WorldGridLayout : MonoBehaviour
{
    void Start()
    {
        Test();
    }

    void Update()
    {

    }

    [Button]
    public void Test()
    {
        foreach (Transform blister in transform)
        {
            var sr = blister.GetChild(0).gameObject.GetComponent<Renderer>();
            Debug.Log(sr.bounds);
        }
    }
}
