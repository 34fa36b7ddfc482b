using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class OnTriggerEnter : MonoBehaviour 
{
	public bool useTag = false;
	[ShowIf("useTag")] public string tagMask = string.Empty;

	public UnityEvent callback;

	/// <summary>
	/// Fires when another object enters this object's trigger collider.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D coll)
	{
		if(this.useTag && !coll.gameObject.CompareTag(this.tagMask))
			return;

		this.callback.Invoke();
	}
}
