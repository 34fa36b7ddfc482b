using System;

using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlreNor.Tools.Unity
{
    /// <summary>
    /// Root component of a scene loaded on top of the current one.
    /// </summary>
    public abstract class ASceneController : MonoBehaviour
    {
        /// <summary>
        /// Loads the scene additively and resolves with its ASceneController.
        /// </summary>
        public static IPromise<ASceneController> LoadSceneAsync(string sceneName)
        {
            var result = new Promise<ASceneController>();
            SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive).completed += operation =>
            {
                var controller = FindObjectOfType<ASceneController>();
                if (controller == null)
                    result.Reject(new Exception("No ASceneController in scene " + sceneName));
                else
                    result.Resolve(controller);
            };
            return result;
        }
    }
}
