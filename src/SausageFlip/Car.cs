/*
 * Declares a Car component that holds one private float and has no behaviour.
 */
using UnityEngine;

namespace SausageFlip
{
	public class Car : MonoBehaviour
	{
		private float cameraSmoothness;
	}
}
