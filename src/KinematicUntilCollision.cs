/*
 * Leaves its Rigidbody2D as configured until an object tagged Player collides with it, then
 * switches the body to dynamic physics.
 */
using UnityEngine;

public class KinematicUntilCollision : MonoBehaviour 
{
	#region References

	private new Rigidbody2D rigidbody;

	#endregion

	#region Unity methods

	void Awake() 
	{
		this.rigidbody = GetComponent<Rigidbody2D>();
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.gameObject.CompareTag("Player"))
		{
			this.rigidbody.isKinematic = false;
		}
	}

	#endregion
}
