// The gameplay elements of the scene the host builds, played in LevelController's own debug deck holding
// every pattern, touched by the player as the host's physics reports it (OnCollisionEnter2D / OnTriggerEnter2D).
using System.Linq;
using System.Reflection;
using SausageFlip;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameplayElementTests : EngineTest
{
	/// <summary>
	/// Set only by PlayAllPatterns, so Segments and every player.head use below need that call to
	/// have run first in the same test.
	/// </summary>
	SausageDash player;

	/// <summary>Plays the debug deck: the start, every middle pattern of the generator's decks, the finish.</summary>
	void PlayAllPatterns()
	{
		// Launch comes first because the generator and controller are looked up in the scene it
		// builds.
		GameTests.Launch();
		var generator = Object.FindObjectOfType<LevelGenerator>();
		// The deck lives only in memory: the first start pattern, then every pattern of every
		// generator deck flattened in deck order, then the first end pattern; with start S, decks
		// [A, B] and [C] and end E it holds S, A, B, C, E.
		var deck = ScriptableObject.CreateInstance<PatternDeck>();
		deck.patterns = generator.patternDecks.SelectMany(d => d.patterns).Prepend(generator.startPatterns.patterns[0])
			.Append(generator.endPatterns.patterns[0]).ToList();
		var controller = Object.FindObjectOfType<LevelController>();
		// Both private fields are written through reflection before the play tap, so they are
		// already in place when that tap starts the level.
		typeof(LevelController).GetField("useDebugLevel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, true);
		typeof(LevelController).GetField("debugLevel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, deck);
		GameTests.Tap("play");
		// The player is looked up only after play, and only among the spawner's children.
		player = Object.FindObjectOfType<PatternSpawner>().GetComponentInChildren<SausageDash>();
	}

	/// <summary>
	/// Returns the first transform, the spawner's own included, whose name matches exactly; First
	/// throws if none matches, and inactive children are not searched by this
	/// GetComponentsInChildren overload.
	/// </summary>
	static GameObject Element(string name) => Object.FindObjectOfType<PatternSpawner>().GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject;

	/// <summary>
	/// Builds the collision from the other body's collider; with DontRequireReceiver an element
	/// lacking the handler raises no error, so only the assertions that follow show it.
	/// </summary>
	static void Collide(GameObject element, Component by) =>
		element.SendMessage("OnCollisionEnter2D", new Collision2D(by.GetComponent<Collider2D>()), SendMessageOptions.DontRequireReceiver);

	/// <summary>
	/// Read fresh at every use, so each access sees the current velocities.
	/// </summary>
	Rigidbody2D[] Segments => player.GetComponentsInChildren<Rigidbody2D>();

	[Fact]
	public void Bumper_and_glove_push_the_player_whose_touch_frees_the_crate_and_the_launch_pad()
	{
		PlayAllPatterns();
		// Confirms the debug deck order: start, the middle patterns, finish.
		Assert.Equal(new[] { "Start", "Bumpers", "Glove", "Office", "Machine", "Launch", "Finish" }, GameTests.Patterns());
		// Velocities are captured first so the check below measures an added 15 upwards: a segment
		// moving at (1, -2) must end at (1, 13).
		Vector2[] before = Segments.Select(s => s.velocity).ToArray();
		var bumper = Element("Bumper1");
		bumper.SendMessage("OnTriggerEnter2D", player.head.GetComponent<Collider2D>());
		Assert.Equal(before.Select(v => v + new Vector2(0f, 15f)), Segments.Select(s => s.velocity));
		// The bumper also arms its animator's Bump trigger.
		Assert.True(bumper.GetComponentInChildren<Animator>().IsTriggerSet("Bump"));

		var glove = Element("BoxeGlove").GetComponent<Rigidbody2D>();
		Collide(glove.gameObject, player.head);
		Collide(glove.gameObject, player.head);  // ignored until the punch is over
		// At 0.4 s the glove is still at rest, and it must start rising within the next 0.2 s,
		// which places the wind-up between 0.4 and 0.6 s.
		EngineHost.Advance(0.4f);
		Assert.Equal(Vector2.zero, glove.velocity);
		Assert.True(EngineHost.RunUntil(() => glove.velocity.y > 0f, 0.2f));
		Assert.Equal(60f, glove.velocity.y, 3);
		// Unlike the bumper, the glove sets every segment to exactly (0, 30) rather than adding to
		// the old velocity.
		Assert.All(Segments, s => Assert.Equal(new Vector2(0f, 30f), s.velocity));

		var crate = Element("Crate").GetComponent<Rigidbody2D>();
		// A touch by the glove leaves the crate kinematic and the launch pad joint enabled; only a
		// touch by the player's head frees them.
		Collide(crate.gameObject, glove);
		Assert.True(crate.isKinematic);
		Collide(crate.gameObject, player.head);
		Assert.False(crate.isKinematic);

		var pad = Element("LaunchPad").GetComponent<FixedJoint2D>();
		Collide(Element("Lever"), glove);
		Assert.True(pad.enabled);
		Collide(Element("Lever"), player.head);
		Assert.False(pad.enabled);
	}

	[Fact]
	public void Big_red_button_spawns_balls_keys_type_while_held_and_the_gong_bursts_confetti()
	{
		PlayAllPatterns();
		var button = Element("BigRedButton");
		// A touch by the player on the button body spawns nothing; only contact from the
		// ButtonTrigger cap does.
		button.SendMessage("OnTriggerEnter2D", player.head.GetComponent<Collider2D>());
		Assert.Empty(button.GetComponentsInChildren<Rigidbody2D>());
		var cap = button.transform.Find("ButtonTrigger").GetComponent<Collider2D>();
		// Seven presses, each followed by a frame, spawn seven balls, of which only five remain.
		for (int i = 0; i < 7; i++)
		{
			button.SendMessage("OnTriggerEnter2D", cap);
			EngineHost.Frame();
		}
		var balls = button.GetComponentsInChildren<Rigidbody2D>();
		Assert.Equal(5, balls.Length);  // the oldest go beyond maxInstances
		// The newest ball, last in child order, is moving down faster than 19.
		Assert.True(balls[^1].velocity.y < -19f);

		var screen = Element("Computer").GetComponent<Computer>().screen;
		// KeyA is held for 0.45 s before the exit message, and the text must hold four to six A's,
		// so a held key repeats.
		Collide(Element("KeyA"), player.head);
		EngineHost.Advance(0.45f);
		Element("KeyA").SendMessage("OnCollisionExit2D");
		Assert.Matches("^A{4,6}$", screen.text);
		string typed = screen.text;
		// Once the key is released, another 0.3 s adds nothing.
		EngineHost.Advance(0.3f);
		Assert.Equal(typed, screen.text);
		Collide(Element("KeyB"), player.head);
		// A single contact with KeyB appends one B at once, with no time advanced.
		Assert.Equal(typed + "B", screen.text);

		Element("Gong").SendMessage("OnTriggerEnter2D", player.head.GetComponent<Collider2D>());
		var confetti = Element("Confetti").GetComponent<ParticleSystem>();
		// One gong touch leaves exactly one particle, and stopping the emitter stops the particle
		// system.
		Assert.Equal(1, confetti.particleCount);
		Element("Confetti").GetComponent<ParticleEmitter>().Stop();
		Assert.False(confetti.isPlaying);
	}

	[Fact]
	public void Pipe_windmill_rope_parallax_and_background_camera_move_with_the_frames()
	{
		PlayAllPatterns();
		var pipe = Element("WaterPipe").GetComponent<Rigidbody2D>();
		var windmill = Element("Windmill").transform;
		var crate = Element("Crate");
		// The head's touch frees the crate so it falls during the 1 s advance, which the rope
		// checks below depend on.
		Collide(crate, player.head);
		EngineHost.Advance(1f);
		// The pipe moves straight up, with no sideways speed.
		Assert.True(pipe.velocity.y > 0f && pipe.velocity.x == 0f);
		Assert.InRange(windmill.eulerAngles.z, 85f, 95f);  // 90 degrees a second

		var spring = Element("Spring").transform;
		var rope = spring.Find("Rope");
		float distance = Vector2.Distance(spring.position, crate.transform.position);
		Assert.True(distance > 4f);  // the crate fell
		// The rope's x scale is the spring-to-crate distance divided by 3, so a distance of 6
		// gives 1.5, and it sits at the midpoint between the two.
		Assert.Equal(distance / 3f, rope.localScale.x, 3);
		Assert.Equal((spring.position + crate.transform.position) / 2f, rope.position);

		GameTests.Tap("pause");
		EngineHost.Advance(1.5f);
		var camera = Camera.main;
		var background = Object.FindObjectOfType<ParallaxLayer>().transform.position;
		// After 1.5 s while paused, the background mirrors the camera: x at minus the camera x and
		// y at minus half the camera y, so a camera at (10, 4) puts it at (-10, -2).
		Assert.Equal(-camera.transform.position.x, background.x, 3);
		Assert.Equal(-camera.transform.position.y * 0.5f, background.y, 3);
		Assert.Equal(16f, camera.orthographicSize, 3);
		// The CameraClone camera copies the main camera's orthographic size of 16.
		Assert.Equal(camera.orthographicSize, Object.FindObjectOfType<CameraClone>().GetComponent<Camera>().orthographicSize);
	}

	[Fact]
	public void Gyro_tilts_gravity_only_in_game_and_starting_a_game_restores_the_saved_gravity()
	{
		// Gyro and physics gravity are static and shared, so the finally block puts both back for
		// later tests.
		var earth = new Vector2(0f, -9.81f);
		try
		{
			GameTests.Launch();
			Input.gyro.gravity = new Vector3(0.5f, -0.5f, 0f);
			EngineHost.Frame();
			// In the menu a tilted gyro leaves gravity unchanged.
			Assert.Equal(earth, Physics2D.gravity);
			Physics2D.gravity = Vector2.zero;
			SceneBuilder.Buttons["play"].onClick.Invoke();
			// Gravity is zeroed and the play handler is invoked directly with no frame in between,
			// so the saved earth gravity is restored by the click itself.
			Assert.Equal(earth, Physics2D.gravity);
			EngineHost.Frame();
			// The first in-game frame scales the gyro by 9.81: (0.5, -0.5) gives (4.905, -4.905).
			Assert.Equal(new Vector2(4.905f, -4.905f), Physics2D.gravity);
			GameTests.Tap("pause");
			Input.gyro.gravity = new Vector3(0f, -1f, 0f);
			EngineHost.Frame();
			// While paused, a new gyro reading leaves gravity at its last in-game value.
			Assert.Equal(new Vector2(4.905f, -4.905f), Physics2D.gravity);
		}
		finally
		{
			Input.gyro.gravity = new Vector3(0f, -1f, 0f);
			Physics2D.gravity = earth;
		}
	}

	[Fact]
	public void Control_scheme_picks_the_onboarding_and_the_direction_of_a_drag_dash()
	{
		// Scheme 0 must show the normal onboarding, and scheme 1 the reverse one and a flipped
		// dash.
		foreach (int controls in new[] { 0, 1 })
		{
			GameTests.Launch(("controls", controls));
			GameTests.Tap("play");
			var onboarding = Object.FindObjectOfType<OnboardingController>();
			Assert.Equal(controls == 0, onboarding.normalOnboarding.activeSelf);
			Assert.Equal(controls == 1, onboarding.reverseOnboarding.activeSelf);
			GameTests.Run("drag 200 0");
			var head = Object.FindObjectOfType<PatternSpawner>().GetComponentInChildren<SausageDash>().head;
			// The same rightward drag gives 2000 or -2000 divided by the screen height, so on a
			// 1000-pixel-high screen the head moves at 2 or -2.
			Assert.Equal((controls == 0 ? 2000f : -2000f) / Screen.height, head.velocity.x, 3);
		}
	}

	[Fact]
	public void Sausage_impulse_kicks_a_sausage_from_rest_on_real_time()
	{
		GameTests.Launch();
		var skin = (MyPlayerSkinScriptable)GameTests.Skins.selected.GetScriptable();
		var sausage = Object.Instantiate(skin.playerPrefab);
		// The sausage stays inactive while the impulse is added and configured, so its settings
		// are in place when activation starts it.
		sausage.SetActive(false);
		var impulse = sausage.AddComponent<SausageImpulse>();
		impulse.giveImpulseAtStart = true;
		impulse.delay = new Vector2(1f, 1f);
		var bodies = sausage.GetComponentsInChildren<Rigidbody2D>(true);
		bodies[1].velocity = Vector2.one;
		// With the time scale at zero the kick cannot depend on scaled time.
		Time.timeScale = 0f;
		sausage.SetActive(true);
		Assert.Equal(6f, bodies[0].velocity.magnitude, 3);  // force 2 per segment, given to the first
		// The kick also zeroes the other segment's velocity, so the sausage starts from rest.
		Assert.Equal(Vector2.zero, bodies[1].velocity);

		bodies[0].velocity = Vector2.zero;
		// The delay range is 1 to 1 s, so advancing 1.05 s passes it and the first segment is
		// kicked again at magnitude 6.
		EngineHost.Advance(1.05f);
		Assert.Equal(6f, bodies[0].velocity.magnitude, 3);
	}
}
