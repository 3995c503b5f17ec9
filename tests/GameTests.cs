/*
 * These xUnit tests drive the scene through text commands passed to Game.Run, then check component
 * fields, shown animation frames and the captured console output. The constructor sends Console
 * output to a per-test StringWriter before the scene is built, so each test reads only the
 * messages from its own run. Several tests rely on the order or the number of logged messages to
 * show that a step happened, happened once, or never happened. Commands run in the order given,
 * and a test's later checks depend on the time its earlier "wait" commands advanced.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the example's scene, runs its first frame and plays one part of it with the start's own commands.
/// </summary>
public class GameTests {
	/// <summary>
	/// Holds everything written to Console from the constructor onward; Count and the log-order
	/// checks read it.
	/// </summary>
	private StringWriter m_log = new StringWriter();

	public GameTests() {
		// Redirecting before Game.Build means output from building the scene and from its first
		// frame also lands in the log.
		Console.SetOut(m_log);
		Game.Build();
		Engine.Frame();
	}

	static void Do(params string[] lines) {
		foreach(string line in lines)
			Game.Run(line);
	}

	static T Get<T>(string name) where T : Component {
		return Game.Find(name).GetComponent<T>();
	}

	/// <summary>
	/// door.txt is resolved next to the test assembly, and feeding stops once Engine.quit is set,
	/// so lines after the quit are skipped.
	/// </summary>
	static void PlayDoorInput() {
		foreach(string line in File.ReadLines(Path.Combine(AppContext.BaseDirectory, "door.txt")))
			if(!Engine.quit)
				Game.Run(line);
	}

	/// <summary>
	/// Splitting gives one more piece than there are matches: "a X b X" split on "X" yields three
	/// pieces, so the count is 2.
	/// </summary>
	int Count(string text) {
		return m_log.ToString().Split(text).Length - 1;
	}

	[Fact]
	public void ClickOnGroundWalksThePlayerThere() {
		Transform player = Game.Find("Player").transform;
		Do("mouse 400 300", "down", "up", "wait 0.5");
		Assert.InRange(Get<Animator>("Player").floats["Speed"], 5f, 5.5f);
		// A precision of 0 rounds both values to whole degrees before comparing them.
		Assert.Equal(270f, player.rotation.eulerAngles.y, 0);
		Do("wait 1.5");
		Assert.Equal(0f, Vector3.Distance(player.position, Vector3.zero), 3);
		Assert.True(Get<DonePlayerMovement>("Player").reachedDestination);
	}

	[Fact]
	public void CursorFollowsTheMouseAndPlaysPressAndRelease() {
		Do("mouse 800 600");
		Assert.False(Screen.showCursor);
		Assert.Equal(3.85f, Game.Find("Cursor").transform.position.x, 2);
		Do("key 2");
		// After "key 2" only the second cursor object may be active; the arrow and knock cursors
		// must both be hidden.
		Assert.Equal(new[] { false, true, false }, new[] { "Arrow", "Eye", "Knock" }.Select(name => Game.Find(name).activeSelf));
		Do("down", "wait 0.2");
		Assert.Equal(3, Game.ShownFrame(Game.Find("Eye")));
		Do("up", "wait 0.2");
		Assert.Equal(6, Game.ShownFrame(Game.Find("Eye")));
		Do("key 3", "down", "wait 0.2", "up", "wait 0.2");
		Assert.Equal(3, Game.ShownFrame(Game.Find("Knock")));
	}

	[Fact]
	public void HoverSwitchesTheCursorAndClickToMoveUntilExit() {
		DonePlayerMovement player = Get<DonePlayerMovement>("Player");
		Do("over Hand");
		Assert.True(Game.Find("Eye").activeSelf);
		Assert.False(player.moveOnClick);
		Do("over");
		Assert.True(Game.Find("Arrow").activeSelf);
		Assert.True(player.moveOnClick);
		// With the door's CursorSwitchObj disabled, hovering the door must leave the arrow cursor
		// showing.
		Get<CursorSwitchObj>("Door").enabled = false;
		Do("over Door");
		Assert.True(Game.Find("Arrow").activeSelf);
	}

	[Fact]
	public void DoorPuzzlePlaysFromTheClickToTheQuit() {
		PlayDoorInput();
		string log = m_log.ToString();
		int at = 0;
		foreach(string step in new[] { "Moving player", "Player in position", "Rotation complete", "Correct Code!", "SECRET THANKS MESSAGE <3" }) {
			// Each search starts at the previous match, so the steps must appear in this order; a
			// step logged only earlier makes IndexOf return -1.
			at = log.IndexOf(step, at);
			Assert.True(at >= 0, step);
		}
		Assert.True(Engine.quit);
		Assert.Equal(0f, Game.Find("Player").transform.rotation.eulerAngles.y, 2);
		Assert.Contains("WalkThruDoor", Get<Animator>("Player").triggers);
		Assert.InRange(Game.ShownFrame(Game.Find("Ending")), 224, 239);
		Assert.Null(Game.Find("CodeButton(Clone)"));
	}

	[Fact]
	public void BackingOutBeforeTheClimbRestoresTheDoorAtOnce() {
		DoorInteraction door = Get<DoorInteraction>("Door");
		Do("over Door", "down", "up");
		// Joining with Environment.NewLine requires the two messages to be on consecutive lines.
		Assert.Contains("Pre-Disengaging..." + Environment.NewLine + "Cannot disengage", m_log.ToString());
		Do("over", "wait 0.5");
		Assert.False(Game.Find("AlleyCollider").activeSelf);
		Do("down", "up");
		// The count stays at 1, so the second click produced no further "Cannot disengage".
		Assert.Equal(1, Count("Cannot disengage"));
		Assert.True(Game.Find("AlleyCollider").activeSelf);
		Assert.Equal(0, Game.Find("Door").layer);
		Assert.True(Get<CursorSwitchObj>("Door").enabled);
		Assert.False(door.playingInteraction);
		Assert.Null(Get<DonePlayerMovement>("Player").currentEngagement);
		Do("mouse 400 300", "down", "up", "wait 4");
		Assert.Equal(0f, Vector3.Distance(Game.Find("Player").transform.position, Vector3.zero), 3);
		// The walk still reaches the origin, and no "Player in position" is logged.
		Assert.Equal(0, Count("Player in position"));
	}

	[Fact]
	public void BackingOutAfterTheClimbWalksDownAndTheDoorCanBeSolvedAgain() {
		Do("over Door", "down", "up", "wait 5", "over", "down", "up");
		Assert.Equal(2, Count("Cannot disengage"));
		Do("wait 4", "down", "up");
		Assert.Contains("WalkDownStairs", Get<Animator>("Player").triggers);
		Do("wait 2");
		Assert.True(Get<DoorInteraction>("Door").playingInteraction);
		Do("wait 0.5");
		Assert.False(Get<DoorInteraction>("Door").playingInteraction);
		Assert.True(Game.Find("AlleyCollider").activeSelf);
		Assert.Equal(0, Count("Correct Code!"));
		PlayDoorInput();
		Assert.Equal(1, Count("Correct Code!"));
		Assert.True(Engine.quit);
	}

	[Fact]
	public void CodeButtonsGrowAtTheirOwnRatesAndStepTheirSymbols() {
		Do("over Door", "down", "up");
		// Steps frames until the button clone exists, capped at 1000 frames so the test cannot
		// loop forever.
		for(int frame = 0; frame < 1000 && !Game.Find("CodeButton(Clone)"); frame++)
			Engine.Frame();
		Do("wait 0.1");
		float[] scales = Enumerable.Range(0, 4).Select(i => Game.Find("CodeButton(Clone) " + i).transform.localScale.x).ToArray();
		// This passes only when the four scales rise strictly with the index. For example, 0.2,
		// 0.4, 0.6, 0.8 passes, while any duplicate shortens Distinct and any out-of-order value
		// breaks the sorted match.
		Assert.Equal(scales.OrderBy(scale => scale), scales.Distinct());
		CodeButton button = Get<CodeButton>("CodeButton(Clone)");
		Do("wait 1");
		Assert.Equal(1f, button.transform.localScale.x, 1);
		Do("over CodeButton(Clone)", "down", "up", "down", "up", "wait 0.5");
		Assert.Equal(1, button.codeValue);
		// Clicks 2 through 8 are seven more presses. After them the value is expected to be 2 with
		// frame 22, and one more press gives 3 with frame 33.
		for(int click = 2; click <= 8; click++)
			Do("down", "up", "wait 0.5");
		Assert.Equal(2, button.codeValue);
		Assert.Equal(22, Game.ShownFrame(button.gameObject));
		Do("down", "up", "wait 0.5");
		Assert.Equal(3, button.codeValue);
		Assert.Equal(33, Game.ShownFrame(button.gameObject));
		button.Reset();
		Do("wait 0.2");
		Assert.Equal(0, button.codeValue);
		Assert.Equal(1, Game.ShownFrame(button.gameObject));
	}

	[Fact]
	public void CameraScrubsItsClipByTheDistanceToTheMark() {
		AnimationState state = Get<Animation>("Main Camera")["CameraMove"];
		Transform mark = Game.Find("DoorMark").transform;
		// A mark 300 units away pins the clip at time 0, and a mark on the player pins it at 10.
		mark.position = new Vector3(0f, 0f, 300f);
		Do("wait 3");
		Assert.Equal(0f, state.time, 2);
		mark.position = Game.Find("Player").transform.position;
		Do("wait 3");
		Assert.Equal(10f, state.time, 2);
		// Frame 60 is expected to map to 2 seconds, which means 30 frames per second.
		Singleton<CameraController>.Instance.MoveToFrame(60, 0.1f);
		Do("wait 3");
		Assert.Equal(2f, state.time, 2);
		Singleton<CameraController>.Instance.Reset();
		Do("wait 3");
		Assert.Equal(10f, state.time, 2);
	}

	[Fact]
	public void HandEngagesOnClickAndLetsGoFromItsDisengageCollider() {
		HandInteraction hand = Get<HandInteraction>("Hand");
		// Clicking the disengage collider before engaging must log nothing.
		Do("over HandDisengage", "down", "up");
		Assert.Equal(0, Count("Hand Disengage"));
		Do("over Hand", "down", "up");
		Assert.True(hand.playingInteraction);
		Assert.Same(hand, Get<DonePlayerMovement>("Player").currentEngagement);
		Do("over HandDisengage", "down", "up");
		Assert.Equal(1, Count("Hand Disengage"));
		Assert.False(hand.playingInteraction);
		Assert.Null(Get<DonePlayerMovement>("Player").currentEngagement);
	}

	[Fact]
	public void StarfieldFillsTheCellsAroundItAndRebuildsOnACellChange() {
		ParticleSystem stars = Get<ParticleSystem>("Starfield");
		ParticleSystem.Particle[] first = stars.particles;
		// 27 cells, a 3 by 3 by 3 block, each with 100 stars. X must stay within -15 to 15, so
		// each cell is 10 units wide around the field.
		Assert.Equal(27 * 100, first.Length);
		Assert.All(first, star => Assert.InRange(star.position.x, -15f, 15f));
		Transform field = Game.Find("Starfield").transform;
		field.localPosition = new Vector3(-4f, 0f, 20f);
		Do("wait 0.1");
		// Moving to z 20 shifts the block to span 5 to 35.
		Assert.All(stars.particles, star => Assert.InRange(star.position.z, 5f, 35f));
		field.localPosition = Vector3.zero;
		Do("wait 0.1");
		// Returning to the origin must reproduce the first positions exactly, so stars are
		// generated the same way for a given cell.
		Assert.Equal(first.Select(star => star.position), stars.particles.Select(star => star.position));
	}

	[Fact]
	public void SetRenderQueueGivesEachMaterialItsQueue() {
		Material[] materials = Get<Renderer>("PlayerMesh").materials;
		Assert.Equal(new[] { 3000, 2000 }, materials.Select(material => material.renderQueue));
		materials[0].renderQueue = 2000;
		// Apply restores the configured queue of 3000 after it was overwritten.
		Get<SetRenderQueue>("PlayerMesh").Apply();
		Assert.Equal(3000, materials[0].renderQueue);
	}

	[Fact]
	public void SingletonFindsTheOneInstanceAndLogsWhenThereIsNone() {
		Assert.Same(Get<CursorController>("Cursor"), Singleton<CursorController>.Instance);
		// The instance is still found after its object is deactivated.
		Game.Find("Cursor").SetActive(false);
		Assert.Same(Get<CursorController>("Cursor"), Singleton<CursorController>.Instance);
		Singleton<CursorController>.DestroyObject();
		Assert.Null(Singleton<CursorController>.Instance);
		// Destroying the object leaves Instance null, and the missing-instance message is logged
		// exactly once.
		Assert.Equal(1, Count("is needed in the scene, but there is none"));
	}

	[Fact]
	public void AnimatorSetupDampsSpeedAndAngularSpeed() {
		Animator animator = Get<Animator>("Player");
		DoneAnimatorSetup setup = new DoneAnimatorSetup(animator, Get<DoneHashIDs>("GameController"));
		setup.Setup(1f, 0.3f);
		// One call moves speed only part of the way toward 1. After 300 more calls it settles at
		// 1, and angular speed settles at 0.5 for an input of 0.3.
		Assert.InRange(animator.floats["Speed"], 0.01f, 0.5f);
		for(int i = 0; i < 300; i++)
			setup.Setup(1f, 0.3f);
		Assert.Equal(1f, animator.floats["Speed"], 2);
		Assert.Equal(0.5f, animator.floats["AngularSpeed"], 2);
	}
}
