/*
 * Launches a player sausage that touches the glove. Half a second after contact it dashes the
 * sausage along the glove's up direction and pushes the glove itself with twice that force.
 */
using SausageFlip;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxeGlove : MonoBehaviour
{
	public float force = 30;

	Rigidbody2D rigidbody;
	bool waitingLaunch;


	// Start is called before the first frame update
	void Start()
    {
		rigidbody = GetComponent<Rigidbody2D>();
    }

	private void OnCollisionEnter2D(Collision2D coll)
	{
		// waitingLaunch is set on the first player contact and cleared 0.75 s later, at the end of
		// LaunchRoutine, so contacts in between are ignored.
		if (waitingLaunch)
		{
			return;
		}

		if (!coll.gameObject.CompareTag("Player"))
		{
			return;
		}

		SausageDash target = coll.gameObject.GetComponentInParent<SausageDash>();

		StartCoroutine(LaunchRoutine(target));
		waitingLaunch = true;

	}

	IEnumerator LaunchRoutine(SausageDash sausage)
	{
		yield return new WaitForSeconds(0.5f);
		Debug.Log("Launch");
		Vector2 dir = (transform.rotation * Vector2.up) * force;

		sausage.Dash(dir, true);

		rigidbody.AddForce((transform.rotation * Vector2.up) * force * 2, ForceMode2D.Impulse);

		yield return new WaitForSeconds(0.25f);

		waitingLaunch = false;
	}

}
