using UnityEngine;

/// <summary>
/// Holds a fixed joint until Disconnect releases it.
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
    joint.enabled = false;
  }
}
