using UnityEngine;

/// <summary>
/// Holds a fixed joint; Disconnect has no body.
/// </summary>
public class LaunchPad : MonoBehaviour 
{
  private FixedJoint2D joint;

  private void Awake()
  {
    joint = GetComponent<FixedJoint2D>();
  }

  public void Disconnect()
  {
  }
}
