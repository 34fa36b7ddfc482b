/*
 * Holds a fixed set of build team records, each pairing signing and store-upload identifiers with
 * a splash screen choice, and uses a chosen record to write fastlane configuration files. Callers
 * find a team by its display name with FindBuildTeam or list the names with GetDictionary, and
 * both walk only orderedList. LoadApplication fetches the selected application asynchronously.
 * Once it resolves, it makes sure the fastlane folder exists and writes the Fastfile and Appfile
 * from that application and the team's identifiers. SplashScreenTeam gives portrait and landscape
 * image paths under one asset folder, plus a background color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.FastFile;
using RSG;
using UnityEngine;

namespace AlreNor.Services.GamingCloud
{
    /// <summary>
    /// List build team credentials and return the right info
    /// </summary>
    public class BuildTeam
    {
        /// <summary>
        /// Each of these records passes six arguments, so BuildCompany is given explicitly rather
        /// than derived from the name.
        /// </summary>
        private static readonly BuildTeam SolvoTra = new BuildTeam("Nora Vale", "nora", "nora.vale@mail.example", "ITC_TEAM_ID_1",
            "TEAM_ID_1", SplashScreenTeam.SolvoTra);

        private static readonly BuildTeam PelroLio = new BuildTeam("Oscar Pine", "oscar", "oscar.pine@mail.example", "ITC_TEAM_ID_2",
            "TEAM_ID_2", SplashScreenTeam.PelroLio);

        private static readonly BuildTeam WeldeTo = new BuildTeam("Paul Reed", "paul", "paul.reed@mail.example", "ITC_TEAM_ID_3",
            "TEAM_ID_3", SplashScreenTeam.WeldeTo);

        private static readonly BuildTeam TalreRo = new BuildTeam("Quinn Hale", "quinn", "quinn.hale@mail.example", "ITC_TEAM_ID_4",
            "TEAM_ID_4", SplashScreenTeam.TalreRo);

        private static readonly BuildTeam SelroDex = new BuildTeam("Ralph Stone", "ralph", "ralph.stone@mail.example", "ITC_TEAM_ID_5",
            "TEAM_ID_5", SplashScreenTeam.SelroDex);

        private static readonly BuildTeam BrivoLio = new BuildTeam("Sara Moss", "sara", "sara.moss@mail.example", "ITC_TEAM_ID_6",
            "TEAM_ID_6", SplashScreenTeam.BrivoLio);

        private static readonly BuildTeam TelbeFen = new BuildTeam("Tom Birch", "tom", "tom.birch@mail.example", "ITC_TEAM_ID_7",
            "TEAM_ID_7", SplashScreenTeam.TelbeFen);

        private static readonly BuildTeam CyviZo = new BuildTeam("Uma Frost", "uma", "uma.frost@mail.example", "ITC_TEAM_ID_8",
            "TEAM_ID_8", SplashScreenTeam.CyviZo);

        private static readonly BuildTeam GarroFen = new BuildTeam("Vera Lind", "vera", "vera.lind@mail.example", "ITC_TEAM_ID_9",
            "TEAM_ID_9", SplashScreenTeam.AlreNor);

        /// <summary>
        /// These two records pass five arguments, so the shorter constructor derives BuildCompany
        /// from the name.
        /// </summary>
        private static readonly BuildTeam PeldeLix = new BuildTeam("PeldeLix", "build@peldelix.example", "ITC_TEAM_ID_10",
            "TEAM_ID_10", SplashScreenTeam.PeldeLix);

        private static readonly BuildTeam AlreNor = new BuildTeam("ALRENOR", "bot@madboxgames.example", "ITC_TEAM_ID_11",
            "TEAM_ID_11", SplashScreenTeam.AlreNor);

        /// <summary>
        /// Name lookup and listing search only this list, in this order, so a record that is not in
        /// it cannot be found by name.
        /// </summary>
        public static readonly List<BuildTeam> orderedList = new List<BuildTeam>()
        {
            AlreNor,
            SolvoTra,
            WeldeTo,
            PelroLio,
            TalreRo,
            SelroDex,
            BrivoLio,
            TelbeFen,
            CyviZo,
            GarroFen,
        };

        /// <summary>
        /// Derives BuildCompany from the name by lowercasing it and dropping spaces, so "ALRENOR"
        /// gives "alrenor" and "Ab Cd" would give "abcd".
        /// </summary>
        private BuildTeam(string name, string appleId, string itcTeamId, string teamId, SplashScreenTeam splashScreen)
            :this(name,
                String.Join(String.Empty, name.ToLower().Split(' ')),
                appleId,
                itcTeamId,
                teamId,
                splashScreen)
        {
        }

        /// <summary>
        /// Every property is assigned once here, and the setters are private, so a record never
        /// changes after static initialization.
        /// </summary>
        private BuildTeam(string name, string buildCompany, string appleId, string itcTeamId, string teamId, SplashScreenTeam splashScreen)
        {
            AppleId = appleId;
            ItcTeamId = itcTeamId;
            TeamId = teamId;
            Name = name;
            BuildCompany = buildCompany;
            SplashScreen = splashScreen;
        }

        public string AppleId { get; private set; }
        public string ItcTeamId { get; private set; }
        public string TeamId { get; private set; }
        public string Name { get; private set; }
        public string BuildCompany { get; private set; }
        public SplashScreenTeam SplashScreen { get; private set; }

        /// <summary>
        /// Uses an ordinal, case-sensitive comparison and returns the first match in orderedList,
        /// or null if none matches; "alrenor" would not find the "ALRENOR" record.
        /// </summary>
        public static BuildTeam FindBuildTeam(string name)
        {
            foreach (BuildTeam team in orderedList)
            {
                if (String.Equals(name, team.Name))
                {
                    return team;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps each name to itself; Dictionary.Add throws ArgumentException if two listed teams
        /// ever share a Name.
        /// </summary>
        public static Dictionary<string, string> GetDictionary()
        {
            var buildTeams = new Dictionary<string, string>();

            foreach (BuildTeam team in orderedList)
            {
                buildTeams.Add(team.Name, team.Name);
            }

            return buildTeams;
        }

        /// <summary>
        /// Resolves true after both files are written. A rejected selection, or an exception thrown
        /// while writing inside the Then callback, is caught and resolves false, so callers get no
        /// error detail.
        /// </summary>
        public IPromise<bool> LoadApplication()
        {
            return ApplicationController.GetSelectedApplication(true).Then(application =>
            {
                CreateFastLaneFiles(application);
                return true;
            }).Catch(err =>
            {
                return false;
            });
        }

        /// <summary>
        /// Relative paths, resolved against the process's current working directory.
        /// </summary>
        private static string AppFilePath = "fastlane/Appfile";
        private static string FastFilePath = "fastlane/Fastfile";
        private static string FastFileDir = "fastlane";

        private void CreateFastLaneFiles(Application application)
        {
            // The folder must exist before the generators write into it. CreateDirectory also
            // succeeds when the folder already exists, so the check only skips a needless call.
            if (!System.IO.Directory.Exists(FastFileDir))
            {
                System.IO.Directory.CreateDirectory(FastFileDir);
            }

            // The Fastfile is built from the application and BuildCompany. The Appfile gets the
            // application's AndroidAppId and the three team identifiers.
            FastlaneFileGenerator.CreateFastFile(application, BuildCompany, FastFilePath);
            FastlaneFileGenerator.CreateAppFile(
                application.AndroidAppId,
                AppleId, ItcTeamId, TeamId,
                AppFilePath);

        }
    }

    /// <summary>
    /// The constructor is private, so only the static instances declared below are ever created.
    /// </summary>
    public class SplashScreenTeam
    {
        public static SplashScreenTeam WeldeTo = new SplashScreenTeam("WeldeTo.png", "WeldeTo.png", Color.black);
        public static SplashScreenTeam PeldeLix = new SplashScreenTeam("PeldeLix.png", "PeldeLix.png", Color.white);
        public static SplashScreenTeam SolvoTra = new SplashScreenTeam("SolvoTra.png", "SolvoTra.png", Color.black);
        public static SplashScreenTeam PelroLio = new SplashScreenTeam("PelroLio.png" , "PelroLio.png", Color.black);
        public static SplashScreenTeam AlreNor = new SplashScreenTeam("AlreNor.png", "AlreNor.png", Color.black);
        public static SplashScreenTeam TalreRo = new SplashScreenTeam("TalreRo.png", "TalreRo.png", Color.black);
        public static SplashScreenTeam SelroDex = new SplashScreenTeam("SelroDex.png", "SelroDex.png", Color.black);
        public static SplashScreenTeam BrivoLio = new SplashScreenTeam("SaraStudio.png", "SaraStudio.png", Color.black);
        public static SplashScreenTeam TelbeFen = new SplashScreenTeam("TelbeFen.png", "TelbeFen.png", Color.black);
        public static SplashScreenTeam CyviZo = new SplashScreenTeam("CyviZo.png", "CyviZo.png", Color.black);

        private SplashScreenTeam(string portraitPath, string landscapePath, Color backgroundColor)
        {
            // Both paths get the same folder prefix, so "AlreNor.png" becomes
            // "Assets/Shell/Sources/SplashScreens/AlreNor.png".
            PortraitPath = "Assets/Shell/Sources/SplashScreens/" + portraitPath;
            LandscapePath = "Assets/Shell/Sources/SplashScreens/" + landscapePath;
            BackgroundColor = backgroundColor;
        }

        public string PortraitPath { get; private set; }
        public string LandscapePath { get; private set; }
        public Color BackgroundColor { get; private set; }

    }

}
