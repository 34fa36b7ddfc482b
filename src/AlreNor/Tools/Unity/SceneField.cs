using System;

using UnityEngine;

namespace AlreNor.Tools.Unity
{
    /// <summary>
    /// A scene picked in the inspector, used as its name.
    /// </summary>
    [Serializable]
    public class SceneField
    {
        [SerializeField]
        private string sceneName;
    }
}
