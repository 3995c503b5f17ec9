// The start: does the host's part for the scripts of src/ on the engine's stand-in (stubs/UnityEngine).
// It builds the scene as a loaded scene would, with blank placeholder frames, then reads one command a
// line, runs frames and prints what the game logs.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Game {
	static Game() {
		// The stub's layer list already holds the eight built-in names, so this layer gets index
		// 8; a static constructor adds it once however often Build runs.
		LayerMask.names.Add("IgnorePlayerCollision");
	}

	static void Main() {
		Build();
		string line;
		// Stops at end of input or once a script calls Application.Quit.
		while(!Engine.quit && (line = Console.ReadLine()) != null)
			Run(line.Trim());
	}

	public static void Build() {
		// Clear also resets the loaded flag, so nothing below is awoken yet: the first Frame gives
		// each active behaviour Awake, OnEnable, then Start.
		Engine.Clear();
		Singleton<CameraController>.DestroyObject();
		Singleton<CursorController>.DestroyObject();
		Singleton<DonePlayerMovement>.DestroyObject();

		Make("GameController", null, typeof(DoneHashIDs)).tag = DoneTags.gameController;

		GameObject player = Make("Player", null, typeof(NavMeshAgent), typeof(Animator), typeof(Rigidbody), typeof(DonePlayerMovement));
		player.tag = DoneTags.player;
		player.transform.position = new Vector3(4f, 0f, 0f);
		GameObject mesh = Make("PlayerMesh", player, typeof(Renderer), typeof(SetRenderQueue));
		mesh.GetComponent<Renderer>().materials = new Material[] { new Material(), new Material() };
		player.GetComponent<DonePlayerMovement>().meshObject = mesh;
		Make("Starfield", player, typeof(ParticleSystem), typeof(Starfield));

		GameObject mark = Make("DoorMark", null);
		mark.transform.position = new Vector3(0f, 0f, 8f);
		GameObject door = Make("Door", null, typeof(BoxCollider), typeof(CursorSwitchObj), typeof(DoorInteraction));
		door.transform.position = new Vector3(0f, 0f, 10f);
		door.GetComponent<CursorSwitchObj>().cursorType = CursorController.CursorType.Knock;
		DoorInteraction doorInteraction = door.GetComponent<DoorInteraction>();
		doorInteraction.posTargetObject = mark.transform;
		doorInteraction.keyAnim = Make("Key", door, typeof(Animator)).GetComponent<Animator>();
		doorInteraction.faceSequence = Frames(Make("Face", door, typeof(ObjectSequencePlayer)), 81, 0, 21);
		// Hidden before the scene runs, so its behaviours miss the first frame's Awake and get it
		// only when the face is next shown.
		doorInteraction.faceSequence.gameObject.SetActive(false);
		doorInteraction.alleyColliderObj = Make("AlleyCollider", null, typeof(BoxCollider));
		doorInteraction.doorOpenBlockerObj = Make("DoorBlocker", door, typeof(BoxCollider));
		doorInteraction.endFullQuadObj = Make("EndQuad", null);
		doorInteraction.endingSequence = Frames(Make("Ending", doorInteraction.endFullQuadObj, typeof(ObjectSequencePlayer)), 240, 0, 223);
		doorInteraction.endFullQuadObj.SetActive(false);

		GameObject button = Make("CodeButton", null, typeof(BoxCollider), typeof(CursorSwitchObj), typeof(CodeButton));
		button.GetComponent<CursorSwitchObj>().moveCharOnClick = false;
		button.GetComponent<CodeButton>().passwordValue = 2;
		Frames(button, 78, 0, 1);
		doorInteraction.codeInteraction = Make("CodeRow", door, typeof(CodeInteraction)).GetComponent<CodeInteraction>();
		// Prefab takes the button and its 78 frames out of the scene, so only copies made by
		// Instantiate get messages or show up in Find.
		doorInteraction.codeInteraction.codeButtonObj = Engine.Prefab(button);

		GameObject hand = Make("Hand", null, typeof(BoxCollider), typeof(CursorSwitchObj), typeof(HandInteraction));
		hand.GetComponent<CursorSwitchObj>().cursorType = CursorController.CursorType.Eye;
		hand.GetComponent<CursorSwitchObj>().moveCharOnClick = false;
		Make("HandDisengage", null, typeof(BoxCollider), typeof(HandDisengage)).GetComponent<HandDisengage>().handInteraction = hand.GetComponent<HandInteraction>();

		GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(Animation), typeof(CameraController));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 10f, -10f);
		cam.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
		cam.GetComponent<Animation>().clip = new AnimationClip { name = "CameraMove", length = 10f, frameRate = 30f };
		CameraController cameraController = cam.GetComponent<CameraController>();
		cameraController.cameraAnimation = cam.GetComponent<Animation>();
		cameraController.followObject = player.transform;
		cameraController.targetObject = mark;

		GameObject cursor = Make("Cursor", null, typeof(CursorController));
		cursor.transform.position = new Vector3(0f, 0f, 5f);
		CursorController cursors = cursor.GetComponent<CursorController>();
		cursors.cursorCamera = Make("CursorCamera", null, typeof(Camera)).GetComponent<Camera>();
		cursors.cursorArrow = Frames(Make("Arrow", cursor, typeof(CursorBase)), 7, 0, 1).GetComponent<CursorBase>();
		cursors.cursorEye = Frames(Make("Eye", cursor, typeof(CursorBase)), 7, 0, 1).GetComponent<CursorBase>();
		cursors.cursorKnock = Frames(Make("Knock", cursor, typeof(CursorKnock)), 7, 0, 1).GetComponent<CursorBase>();
	}

	static GameObject Make(string name, GameObject parent, params Type[] components) {
		GameObject go = new GameObject(name);
		if(parent)
			go.transform.parent = parent.transform;
		foreach(Type type in components)
			go.AddComponent(type);
		return go;
	}

	static ObjectSequencePlayer Frames(GameObject go, int count, int start, int end) {
		// Children are named Frame 0 to Frame count-1 and start hidden; e.g. count 7, start 0, end
		// 1 gives seven frames of which Play() shows 0 then 1. The object must already hold an
		// ObjectSequencePlayer, or sequence is null.
		for(int i = 0; i < count; i++)
			Make("Frame " + i, go).SetActive(false);
		ObjectSequencePlayer sequence = go.GetComponent<ObjectSequencePlayer>();
		sequence.startingFrame = start;
		sequence.endingFrame = end;
		return sequence;
	}

	/// <summary>One command: mouse X Y, over [NAME [INDEX]], down, up, key N, wait SECONDS, show NAME [INDEX].</summary>
	public static void Run(string line) {
		// Splits at the first space only, so rest keeps names with spaces, such as Main Camera,
		// and a trailing index.
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		switch(words[0]) {
			case "mouse":
				// Invariant culture, so a fraction needs a dot in any locale.
				float[] xy = rest.Split(' ').Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
				Input.mousePosition = new Vector3(xy[0], xy[1], 0f);
				break;
			case "over": Engine.over = rest == "" ? null : Find(rest); break;
			case "down": Input.mouseButton = true; break;
			case "up": Input.mouseButton = false; break;
			// 48 + N is the digit key's code, so key 2 gives 50, Alpha2; Frame clears it after one
			// frame.
			case "key": Input.keyDown = (KeyCode)(48 + int.Parse(rest)); break;
			// Runs Mathf.RoundToInt(seconds × 60) frames instead of the single frame below; e.g.
			// wait 0.5 runs 30.
			case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); return;
			case "show": Console.Write(Show(Find(rest))); return;
			default: Console.WriteLine("Unknown command: " + line); return;
		}
		// After down, GetMouseButtonDown is true only in this frame, because Frame ends by copying
		// mouseButton into s_wasDown.
		Engine.Frame();
	}

	/// <summary>The object of that name, or the INDEXth of that name, as the four code buttons share one.</summary>
	public static GameObject Find(string spec) {
		// A last word that parses as an int is read as the index, so a name ending in a number
		// needs one: 'Frame 3' asks for the fourth Frame, 'Frame 3 0' for the first Frame 3.
		int index, space = spec.LastIndexOf(' ');
		if(space > 0 && int.TryParse(spec.Substring(space + 1), out index))
			spec = spec.Substring(0, space);
		else
			index = 0;
		// Counted in creation order among objects in the scene, so prefab originals are skipped;
		// an index past the last match gives null.
		return Engine.objects.Where(go => go.name == spec).ElementAtOrDefault(index);
	}

	public static string Show(GameObject go) {
		if(!go)
			return "No such object\n";
		Transform t = go.transform;
		// Only the yaw is shown, 0 to 360 degrees; the camera's Euler(45, 0, 0) shows y 0.
		StringBuilder text = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "{0}: {1}, layer {2}, position {3}, y {4:0.#}, scale {5}\n",
			go.name, go.activeInHierarchy ? "active" : "inactive", go.layer, t.position, t.rotation.eulerAngles.y, t.localScale));
		foreach(Component component in go.GetComponents<Component>()) {
			if(component is Transform)
				continue;
			// Colliders are not Behaviours here, so they never get this tag; their own enabled
			// field is listed among the members instead.
			text.Append("  " + component.GetType().Name + (component is Behaviour && !((Behaviour)component).enabled ? " (disabled)" : "") + ":");
			foreach(MemberInfo member in component.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)) {
				PropertyInfo property = member as PropertyInfo;
				// IsAssignableFrom holds for MonoBehaviour and every type it derives from, so
				// shared members such as name, enabled, gameObject and transform are left out;
				// indexers and write-only properties cannot be read plainly and are skipped too.
				if(member.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour)) || (property != null && (!property.CanRead || property.GetIndexParameters().Length > 0)))
					continue;
				// A throwing getter arrives wrapped in TargetInvocationException; that member is
				// dropped and the dump goes on.
				try {
					if(member is FieldInfo || property != null)
						text.Append(" " + member.Name + "=" + Format(member is FieldInfo ? ((FieldInfo)member).GetValue(component) : property.GetValue(component)));
				} catch(TargetInvocationException) { }
			}
			if(component is ObjectSequencePlayer)
				text.Append(" frame=" + ShownFrame(go));
			if(component is Animation)
				text.Append(" time=" + Format(((Animation)component)[((Animation)component).clip.name].time));
			text.Append("\n");
		}
		return text.ToString();
	}

	/// <summary>The frame a sequence shows: the index of its active child, or -1.</summary>
	public static int ShownFrame(GameObject go) {
		// The lowest active child's index; e.g. seven frames with only Frame 3 active give 3, none
		// active give -1.
		return Enumerable.Range(0, go.transform.childCount).FirstOrDefault(i => go.transform.GetChild(i).gameObject.activeSelf, -1);
	}

	static string Format(object value) {
		// Material comes first, being a UnityEngine.Object too; components print as their object's
		// name.
		if(value is Material)
			return "queue " + ((Material)value).renderQueue;
		if(value is Component)
			return ((Component)value).gameObject.name;
		if(value is UnityEngine.Object)
			return ((UnityEngine.Object)value).name;
		if(value is IEnumerable && !(value is string)) {
			object[] items = ((IEnumerable)value).Cast<object>().ToArray();
			return items.Length > 8 ? items.Length + " items" : "[" + string.Join(", ", items.Select(Format)) + "]";
		}
		// Floats get at most three decimals, e.g. 0.016666 prints 0.017; null prints as an empty
		// string.
		return value is float ? ((float)value).ToString("0.###", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
