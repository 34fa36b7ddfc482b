/*
 * Decides whether the current player counts as a MadBoxer. This is true for any build whose
 * install source ranks below Store, or when the given game account id is in a fixed list. Unity's
 * Application.installMode is mapped onto InstallSource, whose numeric order puts Editor, Debug and
 * Test below Store.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlreNor.Services.ExternalServices.MadBoxerChecker
{
    public static class MadBoxerChecker
    {
        public static readonly List<string> MadBoxerGameAccounts = new List<string>()
        {
            "G:1000000001",
            "G:1000000002",
            "G:1000000003",
            "G:1000000004",
            "G:1000000005",
            "a_1000000000000000001",
            "a_1000000000000000002",
            "g10000000000000000001",
            "g10000000000000000002",
        };

        /// <summary>
        /// Unknown is 9999, above Store, so an unrecognized install mode is not flagged by source.
        /// </summary>
        public enum InstallSource { Editor = -1, Debug = 0, Test = 1, Store = 2, Unknown = 9999 }

        /// <summary>
        /// Example: a DeveloperBuild maps to Debug (0), which is below Store (2), so this returns
        /// true whatever id is passed.
        /// </summary>
        public static bool IsMadBoxer(string GameAccountId = "")
        {
            return GetInstallSource() < InstallSource.Store ||
                MadBoxerGameAccounts.Contains(GameAccountId);
        }

        public static InstallSource GetInstallSource()
        {
            return GetSourceFromUnity();
        }

        private static InstallSource GetSourceFromUnity()
        {
            // Modes not listed here, such as Enterprise, fall through to Unknown.
            switch (Application.installMode)
            {
                case ApplicationInstallMode.Store:
                    return InstallSource.Store;
                case ApplicationInstallMode.DeveloperBuild:
                    return InstallSource.Debug;
                case ApplicationInstallMode.Editor:
                    return InstallSource.Editor;
                case ApplicationInstallMode.Adhoc:
                    return InstallSource.Test;
            }
            return InstallSource.Unknown;
        }
    }
}
