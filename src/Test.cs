/*
 * Empty component whose Start does nothing.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    void Start()
    {

    }
}
