/*
 * Each time the object is enabled, spawns a fresh copy of the skin, dashes it upward and then
 * eases time down to a stop over two seconds.
 */
using SausageFlip;
using UnityEngine;

public class UnlockPopUpSausageSpawner : MonoBehaviour
{
    public GameObject skinPrefab;
    public float dashForce = 5f;

    private GameObject instance;

    void OnEnable()
    {
        Debug.Log("Start dlfkdmlsfkdmslfkmsdlfkmsdlfk");

        // Removes the copy left from the previous enable.
        if (instance != null) Destroy(instance, 0.0f);

        instance = Instantiate(skinPrefab, transform.position, Quaternion.Euler(0, 0, -45), transform);

        var dash = instance.GetComponent<SausageDash>();
        dash.Dash(Vector2.up * dashForce, true);

        // Resets time to 1 first, in case time was slowed or stopped before, so the dash can play,
        // then eases it to 0 over 2 real seconds.
        SausageFlip.Singleton<TimeController>.instance.SetTimeScale(1);
        SausageFlip.Singleton<TimeController>.instance.LerpTimeScale(0.0f, 2);
    }
}
