/*
 * Gives static access to one banner backdrop object, which hides itself on wake and is shown or
 * hidden later through SetActivity.
 */
using SausageFlip;
using UnityEngine;

public class BannerBackGroundController : MonoBehaviour
{
    public static BannerBackGroundController Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
        SetActivity(false);
    }

    public void SetActivity(bool status)
    {
        gameObject.SetActive(status);
    }


}
