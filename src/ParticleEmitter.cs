using UnityEngine;

/// <summary>
/// Plays the attached particle system, optionally at a given position.
/// </summary>
public class ParticleEmitter : MonoBehaviour
{
  private ParticleSystem ps;

  #region Unity methods

  private void Awake()
  {
    this.ps = GetComponent<ParticleSystem>();
  }

  #endregion

  #region public methods

  public void EmitAtPosition(Vector3 position)
  {
    transform.position = position;
    ps.Play();
  }

  public void Emit()
  {
    ps.Play();
  }

  public void Stop()
  {
    // Stop ends the emission and Clear removes the live particles.
    ps.Stop();
    ps.Clear();
  }

  #endregion
}
