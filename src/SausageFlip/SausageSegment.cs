using UnityEngine;

namespace SausageFlip
{
	/// <summary>
	/// One body part of a sausage.
	/// </summary>
	public class SausageSegment : MonoBehaviour
	{
		public Rigidbody2D rigidbody;

		private void Awake()
		{
			rigidbody = GetComponent<Rigidbody2D>();
		}
	}
}
