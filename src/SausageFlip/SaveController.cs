using AlreNor.Services.CustomUserData;
using AlreNor.Services.DevTools.Event;

namespace SausageFlip
{
	/// <summary>
	/// Keeps the level index and the control scheme in DataSave; reports the saved level on Start.
	/// </summary>
	public class SaveController : Singleton<SaveController>
	{
		private const string LevelIndexKey = "levelIndex";
		private const string ControlsKey = "controls";

		private void Start()
		{
			EventDispatcher.Trigger("SaveLoaded", DataSave.Get<int>(LevelIndexKey, 0));
		}

		public void SetLevelIndex(int index)
		{
			DataSave.Set<int>(LevelIndexKey, index);
		}

		/// <summary>
		/// 0 for normal controls, 1 for reversed ones.
		/// </summary>
		public int GetControls()
		{
			return DataSave.Get<int>(ControlsKey, 0);
		}
	}
}
