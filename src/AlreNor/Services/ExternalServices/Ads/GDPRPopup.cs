/*
 * Drives the custom consent popup that AdsCenter instantiates when custom GDPR UI is configured.
 * Awake fixes up the privacy link and wires the buttons, and AdsCenter then calls GetCallBack to
 * get the promise the buttons settle. Accept and reject resolve it with true or false, and close
 * rejects it. Each of them passes the matching consent to AdsCenter.SetGDPRConsent before the
 * popup removes itself.
 */
using System;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// One instance per popup shown; after a decisive button press it destroys its own GameObject.
    /// </summary>
    public class GDPRPopup : MonoBehaviour
    {
        [Header("Buttons")]
        public Button AcceptButton;
        public Button RejectButton;
        public Button CloseButton;
        public Button PrivacyButton;

        [Header("Animator")]
        public Animator Animator;

        [Header("URL")]
        public string PrivacyURL = "https://studio.example/#/privacy";

        public string AnimatorCloseTrigger = "Close";

        IAdsProvider _provider;

        /// <summary>
        /// Settled by the first decisive press. Once it is settled, every button, the privacy link
        /// included, ignores further clicks.
        /// </summary>
        Promise<bool> _closePromise;

        void Awake()
        {
            if (string.IsNullOrEmpty(PrivacyURL))
            {
                PrivacyURL = "https://studio.example/#/privacy";
            }
            else if (!PrivacyURL.StartsWith("http://") && !PrivacyURL.StartsWith("https://")){
                PrivacyURL = "http://" + PrivacyURL;
            }

            SetupButtons();
        }

        /// <summary>
        /// Returns the pending promise when there is one, so repeated calls share it, and starts a
        /// new one after the previous one was settled.
        /// </summary>
        internal IPromise<bool> GetCallBack()
        {
            if (_closePromise == null || _closePromise.CurState != PromiseState.Pending)
            {
                _closePromise = new Promise<bool>();
            }

            return _closePromise;
        }

        void SetupButtons()
        {
            if (AcceptButton != null)
            {
                // Listeners are cleared first, so handlers set in the Inspector or by an earlier
                // setup do not fire as well.
                AcceptButton.onClick.RemoveAllListeners();
                AcceptButton.onClick.AddListener(
                                                 () =>
                                                 {
                                                     // The Pending check stops a double click from
                                                     // settling the promise or sending consent twice.
                                                     if (_closePromise.CurState != PromiseState.Pending)
                                                     {
                                                         return;
                                                     }
                                                     _closePromise.Resolve(true);

                                                     AdsCenter.Instance.SetGDPRConsent(AlreNor.Services.ExternalServices.Analytics.GDPREvents.CONSENT_TYPE.ACCEPTED);
                                                     Close();
                                                 });
            }

            if (RejectButton != null)
            {
                RejectButton.onClick.RemoveAllListeners();
                RejectButton.onClick.AddListener(
                                                 () =>
                                                 {
                                                     if (_closePromise.CurState != PromiseState.Pending)
                                                     {
                                                         return;
                                                     }
                                                     _closePromise.Resolve(false);

                                                     AdsCenter.Instance.SetGDPRConsent(AlreNor.Services.ExternalServices.Analytics.GDPREvents.CONSENT_TYPE.DENIED);
                                                     Close();
                                                 });
            }

            if (CloseButton != null)
            {
                CloseButton.onClick.RemoveAllListeners();
                CloseButton.onClick.AddListener(
                                                () =>
                                                {
                                                    if (_closePromise.CurState != PromiseState.Pending)
                                                    {
                                                        return;
                                                    }
                                                    // Closing without a choice rejects the request and
                                                    // records UNKNOWN consent.
                                                    _closePromise.Reject(new Exception("No status defined."));

                                                    AdsCenter.Instance.SetGDPRConsent(AlreNor.Services.ExternalServices.Analytics.GDPREvents.CONSENT_TYPE.UNKNOWN);
                                                    Close();
                                                });
            }

            if (PrivacyButton != null)
            {
                PrivacyButton.onClick.RemoveAllListeners();
                PrivacyButton.onClick.AddListener(
                        () => {
                            if (_closePromise.CurState != PromiseState.Pending)
                            {
                                return;
                            }

                            // The privacy link only opens while the popup is still waiting for a
                            // choice.
                            Application.OpenURL(PrivacyURL);
                        });
            }
        }

        /// <summary>
        /// With an Animator, the close trigger fires and the object is destroyed one second later;
        /// without one, it is destroyed at once.
        /// </summary>
        void Close()
        {
            if (Animator == null)
            {
                Destroy(gameObject);
            }
            else
            {
                Animator.SetTrigger(AnimatorCloseTrigger);
                Destroy(gameObject, 1);
            }
        }
    }
}
