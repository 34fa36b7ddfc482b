using System.IO;
using AlreNor.Services.GamingCloud;

namespace AlreNor.Services.DevTools.FastFile
{
    /// <summary>
    /// Writes the fastlane files a build machine uses to sign and upload the game.
    /// </summary>
    public static class FastlaneFileGenerator
    {
        /// <summary>
        /// Lanes that build the game and upload it, to Google Play under the app's package and to TestFlight.
        /// </summary>
        public static void CreateFastFile(Application application, string buildCompany, string path)
        {
            File.WriteAllText(path,
                "# " + application.Name + " (" + application.Slug + "), built by " + buildCompany + "\n" +
                "default_platform(:android)\n\n" +
                "platform :android do\n" +
                "  lane :release do\n" +
                "    gradle(task: \"bundle\", build_type: \"Release\")\n" +
                "    upload_to_play_store(package_name: \"" + application.AndroidAppId + "\", track: \"internal\")\n" +
                "  end\n" +
                "end\n\n" +
                "platform :ios do\n" +
                "  lane :release do\n" +
                "    build_app(export_method: \"app-store\")\n" +
                "    upload_to_testflight\n" +
                "  end\n" +
                "end\n");
        }

        /// <summary>
        /// The Appfile: Android package name and the Apple account and team identifiers.
        /// </summary>
        public static void CreateAppFile(string androidAppId, string appleId, string itcTeamId, string teamId, string path)
        {
            File.WriteAllText(path,
                "package_name(\"" + androidAppId + "\")\n" +
                "apple_id(\"" + appleId + "\")\n" +
                "itc_team_id(\"" + itcTeamId + "\")\n" +
                "team_id(\"" + teamId + "\")\n");
        }
    }
}
