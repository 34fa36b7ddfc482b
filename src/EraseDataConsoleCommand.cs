/*
 * A console command listed as "Data/Reset Data" that clears every DataCache entry and then reloads
 * the active scene.
 */
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.Cache;
using MobileConsole;
using UnityEngine.SceneManagement;

[ExecutableCommand(name = "Data/Reset Data")]
public class EraseDataConsoleCommand : Command
{
    public EraseDataConsoleCommand() { }
    public override void InitDefaultVariableValue() { }
    public override void OnVariableValueLoaded() { }
    public override void OnValueChanged(string varName) { }

    public override void Execute()
    {
        DataCache.RemoveAll();
        RestartApp();
    }

    /// <summary>
    /// Static, so other code can reload the current scene the same way without running the command.
    /// </summary>
    public static void RestartApp()
    {
        // The reload is queued through a Sequence to run two frames later rather than immediately.
        Sequence.Create().AddFrameDelay(2).AddAction(() => {
            SceneManager.LoadScene(SceneManager.GetActiveScene ().name);
        }).Run();
    }
}
