/*
 * Declares an empty MonoBehaviour with no members.
 */
using UnityEngine;

#pragma warning disable 1998

namespace SausageFlip
{
	public class GameplayElement : MonoBehaviour
	{
		
	}
}
