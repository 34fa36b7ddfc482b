/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using AlreNor.Services.ExternalServices.IAP;
using SausageFlip;
using UnityEngine;
using UnityEngine.UI;

public class NoAdsButton : MonoBehaviour 
{

}
