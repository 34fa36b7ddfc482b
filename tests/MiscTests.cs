// The SDK's smaller pieces: ranking responses, action tokens, the Facebook graph call, ShellLog's tag
// filter, the MadBoxer check, build teams and their fastlane files, hub pages and the ProCamera2D timeline track.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlreNor.Hub;
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Request;
using AlreNor.Services.ExternalServices.MadBoxerChecker;
using AlreNor.Services.GamingCloud;
using AlreNor.Services.MetaGame;
using AlreNor.Services.MetaGame.Ranking;
using AlreNor.Services.Security;
using AlreNor.Services.UI.UltimateConsole;
using AlreNor.Tools.Facebook;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;
using Application = UnityEngine.Application;
using Source = AlreNor.Services.UI.UltimateConsole.ShellLog.LogSource;

public class MiscTests : EngineTest
{
	/// <summary>
	/// The cast fails for any text that does not parse to a JSON object.
	/// </summary>
	static JSONObject Json(string text) => (JSONObject)JSONNode.Parse(text);

	[Fact]
	public void Rank_response_reads_ranks_and_my_rank_and_writes_them_back()
	{
		const string ann = "{\"user_id\":\"u1\",\"name\":\"Ann\",\"rank\":1,\"score\":90}", bob = "{\"user_id\":\"u2\",\"name\":\"Bob\",\"rank\":2,\"score\":70}";
		var response = new RankResponse();
		// The response is read from a ranks array, a my_rank object and a next page token; the
		// copy below is built from its own ToJSON to check that rank and user id survive the round
		// trip.
		response.Init(Json("{\"ranks\":[" + ann + "," + bob + "],\"my_rank\":" + bob + ",\"next\":\"p2\"}"));
		Assert.Equal(new[] { "Ann", "Bob" }, response.Ranks.Select(r => r.Name));
		Assert.Equal(70, response.MyRank.Score);
		Assert.Equal("p2", response.GetPageIndex("next"));
		var copy = new RankResponse();
		copy.Init(response.ToJSON());
		Assert.Equal((2, "u2"), (copy.Ranks[1].Rank, copy.MyRank.UserId));

		var alone = new RankResponse();
		// With no my_rank key, MyRank stays null and the written JSON has none either.
		alone.Init(Json("{\"ranks\":[]}"));
		Assert.Null(alone.MyRank);
		Assert.True(alone.ToJSON()["my_rank"] == null);
	}

	[Fact]
	public void Action_token_is_unique_and_survives_its_json()
	{
		var token = new ActionToken("DISPLAY_REWARDED", new JSONObject { { "level", 3 } });
		var copy = new ActionToken(token.ToJSON());
		// Action id, token and date survive the round trip; the date must fall between five
		// seconds ago and one second ahead.
		Assert.Equal((token.action_id, token.action_token, token.date), (copy.action_id, copy.action_token, copy.date));
		Assert.Equal(3, copy.data["level"].AsInt);
		Assert.InRange(token.date, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1);
		Assert.NotEqual(token.action_token, new ActionToken("DISPLAY_REWARDED").action_token);
		// Two tokens for the same action differ, and the user token id joins the session id, the
		// action name and "action_token".
		Assert.Equal(Session.Instance.Id + "_DISPLAY_REWARDEDaction_token", token.user_token_id);
	}

	[Fact]
	public void Facebook_graph_call_resolves_with_the_parsed_result()
	{
		var call = new FBDelegate("/me/friends", new Dictionary<string, string> { { "limit", "5" } });
		call.StartCall();
		// The call resolves with the parsed result, whose data array is empty here, and logs the
		// GET with its path.
		Assert.Equal(0, Await(call.ResultPromise)["data"].AsArray.Count);
		Assert.Contains("[Facebook] API GET /me/friends", Logs);
	}

	[Fact]
	public void ShellLog_prints_plain_logs_of_enabled_sources_only()
	{
		var fresh = ScriptableObject.CreateInstance<ConsoleTagEnablerObject>();
		// A fresh enabler has no built-in source enabled but allows custom tags.
		Assert.DoesNotContain(Enum.GetValues<Source>(), fresh.IsTagEnabled);
		Assert.True(fresh.AreCustomTagsEnabled());
		ShellLog.CreateTagScriptableObject();
		ConsoleTagEnablerObject tags = ShellLog.consoleTagEnablerObject;
		try
		{
			tags.EnableTag(Source.Ads, true);
			// Enabling a source twice still keeps a single entry for it.
			tags.EnableTag(Source.Ads, true);
			Assert.Single(tags.TagsEnabled, t => t.source == Source.Ads);
			ShellLog.Log(Source.Ads, "shown", 2);
			// The expected output below shows that a plain IAP log is dropped while its warning
			// prints, and that after custom tags are turned off a plain custom log is dropped
			// while the error prints.
			ShellLog.Log(Source.IAP, "hidden");
			ShellLog.LogWarning(Source.IAP, "warned");
			ShellLog.Log("console", "custom");
			tags.CustomTagsEnabled = false;
			ShellLog.Log("console", "custom off");
			ShellLog.LogError("console", "error");
		}
		finally
		{
			tags.EnableTag(Source.Ads, false);
			tags.CustomTagsEnabled = true;
		}
		Assert.Equal(new[] { "[ads] shown 2", "[iap] warned", "[console] custom", "[console] error" },
			Logs.Select(l => l.Substring(0, l.IndexOf(" [")) + l.Substring(l.IndexOf("] ", l.IndexOf(" [")) + 1)));
	}

	[Fact]
	public void MadBoxer_check_follows_install_mode_and_known_accounts()
	{
		try
		{
			// Under the default Store install mode the checker reports false, while one known
			// account id matches and another does not.
			Assert.False(MadBoxerChecker.IsMadBoxer());
			Assert.True(MadBoxerChecker.IsMadBoxer("G:1000000003"));
			Assert.False(MadBoxerChecker.IsMadBoxer("G:1"));
			Application.installMode = ApplicationInstallMode.DeveloperBuild;
			Assert.True(MadBoxerChecker.IsMadBoxer());
			Application.installMode = ApplicationInstallMode.Adhoc;
			// Adhoc installs report the Test install source, and Enterprise ones are not matched.
			Assert.Equal(MadBoxerChecker.InstallSource.Test, MadBoxerChecker.GetInstallSource());
			Application.installMode = ApplicationInstallMode.Enterprise;
			Assert.False(MadBoxerChecker.IsMadBoxer());
		}
		finally
		{
			Application.installMode = ApplicationInstallMode.Store;
		}
	}

	[Fact]
	public void Build_team_is_found_by_exact_name_and_writes_fastlane_files_for_the_application()
	{
		BuildTeam team = BuildTeam.FindBuildTeam("ALRENOR");
		Assert.Equal("alrenor", team.BuildCompany);
		Assert.Equal("nora", BuildTeam.FindBuildTeam("Nora Vale").BuildCompany);
		// Team lookup is case-sensitive, so the lower-case name finds nothing; the dictionary
		// holds 10 teams.
		Assert.Null(BuildTeam.FindBuildTeam("alrenor"));
		Assert.Null(BuildTeam.FindBuildTeam("PeldeLix"));
		Assert.Equal(10, BuildTeam.GetDictionary().Count);

		// LoadApplication writes the fastlane files relative to the current directory, so a
		// temporary directory is used and the finally restores the old directory and deletes the
		// new one.
		string cwd = Environment.CurrentDirectory, dir = Directory.CreateTempSubdirectory().FullName;
		try
		{
			Environment.CurrentDirectory = dir;
			Assert.True(Await(team.LoadApplication()));
			Assert.Equal("package_name(\"com.sausageflip.game\")\napple_id(\"bot@madboxgames.example\")\nitc_team_id(\"ITC_TEAM_ID_11\")\nteam_id(\"TEAM_ID_11\")\n",
				File.ReadAllText("fastlane/Appfile"));
			Assert.StartsWith("# Sausage Flip (sausage-flip), built by alrenor\n", File.ReadAllText("fastlane/Fastfile"));
			RequestHandler.BaseUrl = "http://127.0.0.1:9";
			// Once requests cannot reach a server, loading reports false.
			Assert.False(Await(team.LoadApplication()));
		}
		finally
		{
			Environment.CurrentDirectory = cwd;
			Directory.Delete(dir, true);
		}
	}

	/// <summary>
	/// Counts how often it is displayed and closed, and keeps the controller it receives during
	/// init.
	/// </summary>
	class Page : AbstractPage
	{
		public string id;
		public int displayed, closed;
		public HubPageController controller;
		public override string Name => id;
		protected override void AfterInit() => controller = pageController;
		public override void OnDisplay() => displayed++;
		public override void OnClose() => closed++;
	}

	class Hub : HubPageController
	{
		/// <summary>
		/// Gives the test a way to set the pages and the first page to show.
		/// </summary>
		public void Set(List<AbstractPage> list, string first) => (pages, firstPage) = (list, first);
	}

	[Fact]
	public void Hub_inits_every_page_and_shows_one_page_at_a_time()
	{
		var hub = new GameObject("Hub").AddComponent<Hub>();
		var home = new GameObject("Home").AddComponent<Page>();
		var shop = new GameObject("Shop").AddComponent<Page>();
		(home.id, shop.id) = ("home", "shop");
		hub.Set(new List<AbstractPage> { home, shop }, "home");
		// One frame runs init: both pages receive the hub, and only the first page is shown, once.
		EngineHost.Frame();
		Assert.True(home.controller == hub && shop.controller == hub);
		Assert.Equal((true, false, 1), (home.gameObject.activeSelf, shop.gameObject.activeSelf, home.displayed));

		hub.DisplayPage("shop");
		Assert.Equal((false, true, 1, 1), (home.gameObject.activeSelf, shop.gameObject.activeSelf, home.closed, shop.displayed));
		// Switching to shop closes home; an unknown name closes the current page and shows none.
		hub.DisplayPage("none");
		Assert.Equal((false, false, 1), (home.gameObject.activeSelf, shop.gameObject.activeSelf, shop.closed));
	}

	[Fact]
	public void Timeline_track_adds_then_removes_the_camera_target_when_its_clips_start()
	{
		var camera = new GameObject("Camera").AddComponent<ProCamera2D>();
		var target = new GameObject("Target").transform;
		var track = ScriptableObject.CreateInstance<PC2DAddOrRemoveCameraTargetTrack>();
		TimelineClip add = track.CreateClip<PC2DAddOrRemoveCameraTargetClip>(), remove = track.CreateClip<PC2DAddOrRemoveCameraTargetClip>();
		(add.start, remove.start) = (1, 2);
		((PC2DAddOrRemoveCameraTargetClip)remove.asset).template.action = PC2DAddOrRemoveCameraTarget.Remove;
		var graph = PlayableGraph.Create();
		var mixer = (ScriptPlayable<PC2DAddOrRemoveCameraTargetMixerBehaviour>)track.CreateTrackMixer(graph, null, 2);
		int port = 0;
		foreach (TimelineClip clip in track.GetClips())
		{
			var asset = (PC2DAddOrRemoveCameraTargetClip)clip.asset;
			asset.cameraTarget.defaultValue = target;
			var playable = (ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>)asset.CreatePlayable(graph, null);
			graph.Connect(playable, 0, mixer, port++);
			// OnGraphStart is called by hand because the graph is never played.
			playable.GetBehaviour().OnGraphStart(playable);
		}
		Assert.Equal(("Add Camera Target", "Remove Camera Target"), (add.displayName, remove.displayName));

		// Moves the mixer to a time, runs one frame and counts the camera targets that use the
		// test transform.
		int TargetsAt(double time)
		{
			mixer.SetTime(time);
			mixer.GetBehaviour().ProcessFrame(mixer, default, null);
			return camera.CameraTargets.Count(t => t.TargetTransform == target);
		}
		// Traced: 0.5 gives 0, 1.5 adds the target, 1.8 keeps a single copy, 2.5 removes it, back
		// at 0.5 there are none, and 1.5 adds it once more after time moves back.
		Assert.Equal(new[] { 0, 1, 1, 0, 0, 1 }, new[] { 0.5, 1.5, 1.8, 2.5, 0.5, 1.5 }.Select(TargetsAt));
	}
}
