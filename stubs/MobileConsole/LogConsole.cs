// Stand-in for the Mobile Console asset (MobileConsole): a console that, once shown, runs the commands
// marked [ExecutableCommand] by their name.
using System;
using System.Linq;
using UnityEngine;

namespace MobileConsole
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecutableCommandAttribute : Attribute
    {
        public string name;
    }

    /// <summary>A console command; the console calls the two set-up hooks, then Execute.</summary>
    public abstract class Command
    {
        public virtual void InitDefaultVariableValue() { }
        public virtual void OnVariableValueLoaded() { }
        public virtual void OnValueChanged(string varName) { }
        public abstract void Execute();
    }

    public static class LogConsole
    {
        /// <summary>Set by Show; commands run only while it is true.</summary>
        public static bool IsShown { get; set; }

        public static void Show()
        {
            IsShown = true;
            Debug.Log("[MobileConsole] Shown");
        }

        /// <summary>Runs the Command subclass whose [ExecutableCommand] name matches; false if hidden or not found.</summary>
        public static bool RunCommand(string name)
        {
            if (!IsShown)
            {
                Debug.Log("[MobileConsole] Not shown, cannot run " + name);
                return false;
            }
            string stubs = typeof(Command).Assembly.GetName().Name;
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == stubs))
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => typeof(Command).IsAssignableFrom(t) && !t.IsAbstract &&
                                     ((ExecutableCommandAttribute)Attribute.GetCustomAttribute(t, typeof(ExecutableCommandAttribute)))?.name == name);
            if (type == null)
            {
                Debug.Log("[MobileConsole] No command " + name);
                return false;
            }
            Debug.Log("[MobileConsole] Run " + name);
            var command = (Command)Activator.CreateInstance(type);
            command.InitDefaultVariableValue();
            command.OnVariableValueLoaded();
            command.Execute();
            return true;
        }
    }
}
