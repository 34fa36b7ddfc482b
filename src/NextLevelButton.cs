/*
 * Makes its Button broadcast the NextLevel event on click, which GameController handles to advance
 * the level.
 */
using SausageFlip;
using AlreNor.Services.DevTools.Event;
using UnityEngine;
using UnityEngine.UI;

public class NextLevelButton : MonoBehaviour
{
  Button button;

  void Awake()
  {
    button = GetComponent<Button>();

    button.onClick.AddListener(() =>
    {
      EventDispatcher.Trigger("NextLevel", true);
    });
  }
}
