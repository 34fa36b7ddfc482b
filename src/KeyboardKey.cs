/*
 * Forwards 2D collisions to the linked computer: contact types this key, separation stops typing.
 */
using UnityEngine;

public class KeyboardKey : MonoBehaviour 
{
  public string key;
  public Computer computer;

  public void OnCollisionEnter2D(Collision2D coll)
  {
    this.computer.TypeKey(this.key);
  }

  public void OnCollisionExit2D()
  {
    this.computer.StopTyping();
  }
}
