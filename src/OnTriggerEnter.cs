using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class OnTriggerEnter : MonoBehaviour 
{
	public bool useTag = false;
	[ShowIf("useTag")] public string tagMask = string.Empty;

	public UnityEvent callback;

	/// <summary>
	/// Despite the class name, this listens to collisions, not triggers.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D coll)
	{
		if(this.useTag && !coll.gameObject.CompareTag(this.tagMask))
			return;

		this.callback.Invoke();
	}
}
