using UnityEngine;
using UnityEngine.UI;

namespace SausageFlip
{
	/// <summary>
	/// Fills through the ten levels of a world: level 1 of a world shows a tenth, level 10 a full bar.
	/// </summary>
	public class ProgressBar : MonoBehaviour
	{
		private const int WorldLength = 10;

		public Image fill;

		public void SetLevelIndex(int index)
		{
			fill.fillAmount = (index % WorldLength + 1) / (float)WorldLength;
		}
	}
}
