/*
 * Reports through OnActivateConsoleEvent whether the current user may open the console. It checks
 * once in Awake with an empty id and again after login with the user's id. Subclasses can replace
 * the check by overriding IsUserAllowed.
 */
using AlreNor.Services.DevTools;
using AlreNor.Services.ExternalServices.MadBoxerChecker;
using MobileConsole;
using Shell.Tools.Extensions;
using UnityEngine;

public class ConsoleDisplayer : MonoBehaviour
{
    public UnityBoolEvent OnActivateConsoleEvent;

    public void Awake()
    {
        Enable(IsUserAllowed());
    }

    public void OnUserLoggedIn(string userId)
    {
        Enable(IsUserAllowed(userId));
    }

    public void OpenConsole()
    {
        LogConsole.Show();
    }

    protected void Enable(bool b)
    {
        // With no listeners assigned, the result is simply dropped.
        if (OnActivateConsoleEvent != null) OnActivateConsoleEvent.Invoke(b);
    }
    
    protected virtual bool IsUserAllowed(string userId = "")
    {
        return MadBoxerChecker.IsMadBoxer(userId);
    }
}
