/*
 * On start, shows the reverse onboarding when the saved controls setting equals 1 and the normal
 * onboarding otherwise, so exactly one of the two objects is active.
 */
using UnityEngine;

namespace SausageFlip {
  public class OnboardingController : MonoBehaviour
  {
    #region References

    public SausageDash player;
    public GameObject normalOnboarding;
    public GameObject reverseOnboarding;
    #endregion
    
    #region Unity methods
    private void Start()
    {
      if(Singleton<SaveController>.instance.GetControls() == 1) {
        this.normalOnboarding.SetActive(false);
        this.reverseOnboarding.SetActive(true);
      }
      else {
        this.normalOnboarding.SetActive(true);
        this.reverseOnboarding.SetActive(false);
      }
    }
    #endregion
  }
}
