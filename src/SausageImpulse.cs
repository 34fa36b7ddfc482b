/*
 * Kicks a sausage in a random direction at random real-time intervals while the component is
 * enabled. It clears the segments' velocities first, then pushes the first segment with a force
 * that grows with the segment count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public class SausageImpulse : MonoBehaviour
{
    public float force = 2;
    /// <summary>
    /// Minimum and maximum wait in seconds between impulses, drawn anew each time.
    /// </summary>
    [MinMaxSlider(0, 50)] public Vector2 delay = new Vector2(2, 10);
    public bool giveImpulseAtStart;

    private SausageFlip.SausageSegment[] segments;

    void Awake()
    {
        segments = GetComponentsInChildren<SausageFlip.SausageSegment>();
    }

    void OnEnable()
    {
        StartCoroutine(ImpulseRoutine());
    }

    /// <summary>
    /// Stops the loop so that re-enabling starts a single new one.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    void Impulse()
    {
        foreach (var segment in segments)
        {
            if (segment.rigidbody == null) continue;
            // Segments are stopped first so kicks do not pile up speed.
            segment.rigidbody.velocity = Vector2.zero;
        }

        // The force scales with body length: a force of 2 with 5 segments gives an impulse of size
        // 10.
        Vector2 vector = Random.insideUnitCircle.normalized * force * segments.Length;
        segments[0].rigidbody.AddForce(vector, ForceMode2D.Impulse);
    }

    IEnumerator ImpulseRoutine()
    {
        if (giveImpulseAtStart) Impulse();

        while (true)
        {
            // Real-time waits keep the kicks coming even when the time scale is 0.
            yield return new WaitForSecondsRealtime(Random.Range(delay.x, delay.y));
            Impulse();
        }
    }
}
