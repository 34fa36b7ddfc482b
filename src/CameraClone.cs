/*
 * Each frame, copies the reference camera's orthographic size onto this object's camera so that
 * both cameras frame the same area.
 */
using UnityEngine;

public class CameraClone : MonoBehaviour
{
    public Camera reference;

    private new Camera camera;

    private void Awake()
    {
        camera = GetComponent<Camera>();
    }

    private void Update()
    {
        camera.orthographicSize = reference.orthographicSize;
    }
}
