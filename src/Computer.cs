using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a key on its screen text, repeating while the key is held.
/// </summary>
public class Computer : MonoBehaviour
{
  public Text screen;
  public float repeatDelay = 0.1f;

  private Coroutine typing;

  public void TypeKey(string key)
  {
    this.StopTyping();
    this.typing = StartCoroutine(this.TypeRoutine(key));
  }

  public void StopTyping()
  {
    if (this.typing != null) StopCoroutine(this.typing);
    this.typing = null;
  }

  private IEnumerator TypeRoutine(string key)
  {
    while (true)
    {
      this.screen.text += key;
      yield return new WaitForSeconds(this.repeatDelay);
    }
  }
}
