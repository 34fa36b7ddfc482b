/*
 * Invokes its UnityEvent on every 2D collision, or, when useTag is set, only on collisions with
 * objects carrying tagMask.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class OnCollisionEnter : MonoBehaviour 
{
	public bool useTag = false;
	[ShowIf("useTag")] public string tagMask = string.Empty;

	public UnityEvent callback;

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if(this.useTag && !coll.gameObject.CompareTag(this.tagMask))
			return;

		this.callback.Invoke();
	}
}
