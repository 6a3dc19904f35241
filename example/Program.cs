// The start, doing the host's part: it builds the MainMenu and Standart scenes in code, runs the
// frames, takes the player's input as typed commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Every simulated frame advances by this step, so 60 frames make one second; the tests turn
	/// frame counts into seconds with it.
	/// </summary>
	public const float DeltaTime = 1 / 60f;
	/// <summary>
	/// Prefabs built once by Register. BuildLevel hands every road to the player's controller, and
	/// each road's generators get Cars.
	/// </summary>
	public static GameObject[] Roads, Cars;

	/// <summary>
	/// LoadLevel only queues the scene. The first frame builds it at its end, and the second runs
	/// Start and Update on its behaviours, so the first print already shows the menu as set up.
	/// </summary>
	static void Main () {
		Register ();
		Application.LoadLevel ("MainMenu");
		Step (2);
		Console.WriteLine (Show ());
		string line;
		// Ends at the end of input or once a command has made the game quit, and prints nothing
		// after quitting.
		while (!Application.hasQuit && (line = Console.ReadLine ()) != null) {
			Run (line);
			if (!Application.hasQuit)
				Console.WriteLine (Show ());
		}
	}

	/// <summary>
	/// Must run before any level loads, since BuildLevel copies these prefabs. Calling it again, as
	/// each test does, makes new prefabs and replaces both builders.
	/// </summary>
	public static void Register () {
		Cars = new[] { Car ("Car", 4), Car ("Truck", 6) };
		Roads = new[] { Road (30), Road (50), Road (40) };
		Application.levels["MainMenu"] = BuildMenu;
		Application.levels["Standart"] = BuildLevel;
	}

	public static void Step (int frames) {
		for (int i = 0; i < frames; i++)
			Application.Frame (DeltaTime);
	}

	// One command a line, each what the player does on the screen; then the frames run on.
	public static void Run (string line) {
		// A blank line gives no words, so words[0] throws IndexOutOfRangeException and the line is
		// reported as unknown.
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// Unless told otherwise, two frames follow each command, so the scripts see the change in
		// Update before the screen is printed.
		int frames = 2;
		try {
			switch (words[0]) {
				case "joystick":
				case "gyroscope":
					// The toggles act as a pair, so exactly one ends on. The menu is then told
					// index 1 for joystick or 2 for gyroscope.
					Get<Toggle> ("Joystick").isOn = words[0] == "joystick";
					Get<Toggle> ("Gyroscope").isOn = words[0] == "gyroscope";
					Get<MainMenuController> ("MainMenu").ChangeControlType (words[0] == "joystick" ? 1 : 2);
					break;
				case "play":
					Get<MainMenuController> ("MainMenu").StartGame ();
					break;
				case "open":
				case "close":
					Get<ModalController> ("MainMenu").SetNameModal ("Modal");
					Get<ModalController> ("MainMenu").SwitchModal (words[0] == "open");
					break;
				case "escape":
					Input.Press (KeyCode.Escape);
					break;
				case "tap":
					Get<UiController> ("UI").StartGame ();
					break;
				case "restart":
					Get<UiController> ("UI").RestartButton ();
					break;
				case "hold":
					// The touch goes down at the joystick, then drags.
					Input.touching = true;
					Input.mousePosition = Vector3.zero;
					Step (1);
					Input.mousePosition = new Vector3 (Number (words[1]), Number (words[2]));
					break;
				case "release":
					Input.touching = false;
					break;
				case "tilt":
					Input.acceleration = new Vector3 (Number (words[1]), Number (words[2]));
					break;
				case "wait":
					// A non-number throws FormatException and is reported; zero or a negative
					// count runs no frames.
					frames = int.Parse (words[1]);
					break;
				default:
					throw new FormatException ();
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException) {
			Console.WriteLine ("unknown command here: " + line);
			return;
		}
		Step (frames);
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses with a dot whatever the machine's locale.
	/// </summary>
	static float Number (string word) {
		return float.Parse (word, CultureInfo.InvariantCulture);
	}

	static T Get<T> (string name) {
		return GameObject.Find (name).GetComponent<T> ();
	}

	/// <summary>
	/// Reads a turn about z alone as whole degrees from 0 to 359. A 90 degree turn has z = w =
	/// 0.7071, so atan2 gives 45, doubled 90, plus 360 makes 450, and mod 360 gives 90. A turn of
	/// -90 comes out as 270.
	/// </summary>
	public static int Facing (Transform transform) {
		return (int)Math.Round (2 * Math.Atan2 (transform.rotation.z, transform.rotation.w) * 180 / Math.PI + 360) % 360;
	}

	/// <summary>
	/// The scene name comes first, then only the texts, toggles and panels live in it. A panel
	/// counts as shown while its alpha is above zero, and the player, camera and car lines appear
	/// only in the level.
	/// </summary>
	static string Show () {
		List<string> lines = new List<string> { "[" + Application.loadedLevelName + "]" };
		foreach (string name in new[] { "RecordText", "Score", "Best" }.Where (n => GameObject.Find (n) != null))
			lines.Add (name + ": " + Get<Text> (name).text);
		foreach (string name in new[] { "Joystick", "Gyroscope" }.Where (n => GameObject.Find (n) != null))
			lines.Add (name + ": " + (Get<Toggle> (name).isOn ? "on" : "off"));
		lines.Add ("shown: " + string.Join (", ", new[] { "Modal", "TtoStar", "GameOver" }.Where (n => GameObject.Find (n) != null && Get<CanvasGroup> (n).alpha > 0)));
		GameObject player = GameObject.Find ("Player");
		if (player != null) {
			Animator animator = player.GetComponent<Animator> ();
			lines.Add ("player at " + Point (player.transform.position) + " facing " + Facing (player.transform) + ", speed " + animator.GetInteger ("speed") + ", death " + animator.GetBool ("death"));
			lines.Add ("camera at y " + GameObject.FindWithTag ("MainCamera").transform.position.y.ToString ("F1", CultureInfo.InvariantCulture));
			GameObject[] cars = GameObject.FindGameObjectsWithTag ("Cars");
			lines.Add (cars.Length + " cars at " + string.Join (" ", cars.Select (c => Point (c.transform.position))));
		}
		return string.Join ("\n  ", lines);
	}

	static string Point (Vector3 p) {
		return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", p.x, p.y);
	}

	static void BuildMenu () {
		GameObject menu = new GameObject ("MainMenu");
		menu.AddComponent<MainMenuController> ();
		menu.AddComponent<ModalController> ();
		new GameObject ("RecordText").AddComponent<Text> ();
		new GameObject ("Joystick").AddComponent<Toggle> ();
		new GameObject ("Gyroscope").AddComponent<Toggle> ();
		Panel ("Modal", false);
	}

	/// <summary>
	/// Road_0 copies the 30 high prefab at the origin, so its Start edge is at y -15 and the player
	/// begins 5 below it.
	/// </summary>
	static void BuildLevel () {
		new GameObject ("LevelController").AddComponent<LevelControl> ();
		UnityEngine.Object.Instantiate (Roads[0], Vector3.zero, Quaternion.identity).name = "Road_0";
		GameObject camera = new GameObject ("Camera");
		camera.transform.position = new Vector3 (0, -10, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<AudioSource> ();
		new GameObject ("DeathSound").AddComponent<AudioSource> ().volume = 0;
		GameObject joystick = new GameObject ("CNJoystick");
		joystick.AddComponent<CNJoystick> ();
		GameObject player = Place (new GameObject ("Player"), 0, -20);
		PlayerController controller = player.AddComponent<PlayerController> ();
		controller.Road = Roads;
		controller.Joystick = joystick;
		controller.multiply = 5;
		player.AddComponent<Rigidbody2D> ();
		player.AddComponent<PolygonCollider2D> ().size = new Vector2 (2, 2);
		player.AddComponent<Animator> ();
		new GameObject ("Score").AddComponent<Text> ().text = "0";
		new GameObject ("Best").AddComponent<Text> ();
		Panel ("TtoStar", true);
		// GameOver starts hidden and is tagged so that it can be found by tag; TtoStar starts
		// shown.
		Panel ("GameOver", false).gameObject.tag = "GameoverUI";
		new GameObject ("UI").AddComponent<UiController> ();
	}

	/// <summary>
	/// Alpha, raycast blocking and interactability are set together, so a hidden panel is neither
	/// seen nor pressed.
	/// </summary>
	static CanvasGroup Panel (string name, bool shown) {
		CanvasGroup panel = new GameObject (name).AddComponent<CanvasGroup> ();
		panel.alpha = shown ? 1 : 0;
		panel.blocksRaycasts = panel.interactable = shown;
		return panel;
	}

	/// <summary>
	/// The position is set before the parent. Because the parent setter keeps the world position, x
	/// and y stay world coordinates and localPosition becomes relative to the parent.
	/// </summary>
	static GameObject Place (GameObject obj, float x, float y, GameObject parent = null) {
		obj.transform.position = new Vector3 (x, y);
		obj.transform.parent = parent == null ? null : parent.transform;
		return obj;
	}

	/// <summary>
	/// Each call adds one more collider, and GetComponent&lt;Collider2D&gt; returns the first one
	/// added.
	/// </summary>
	static void Box (GameObject obj, float width, float height, bool trigger) {
		Collider2D box = obj.AddComponent<Collider2D> ();
		box.size = new Vector2 (width, height);
		box.isTrigger = trigger;
	}

	// A road 80 wide: Start on its bottom edge, Finish on its top, and a lane every 10 between,
	// its cars going the other way from the lane below.
	static GameObject Road (float height) {
		GameObject road = new GameObject ("Road");
		Box (road, 80, height, true);
		Box (Place (new GameObject ("Start"), 0, -height / 2, road), 80, 1, true);
		Box (Place (new GameObject ("Finish"), 0, height / 2, road), 80, 1, true);
		// Lanes sit 10 apart from the bottom edge, stopping short of the top. A 30 high road gets
		// lanes at y -5 and 5; a 50 high one gets lanes at -15, -5, 5 and 15.
		for (int lane = 1; lane < height / 10; lane++) {
			// Odd lanes run right, with the generator at x -45 and the destroyer at 45, both
			// outside the road's edges at 40 either side; even lanes mirror this.
			int dir = lane % 2 == 0 ? -1 : 1;
			GameObject generator = Place (new GameObject ("Generator"), -45 * dir, lane * 10 - height / 2, road);
			generator.tag = "Generator";
			CarCreator creator = generator.AddComponent<CarCreator> ();
			creator.carzz = Cars;
			creator.dir = dir;
			Box (Place (new GameObject ("CarDestroyer"), 45 * dir, lane * 10 - height / 2, road), 2, 8, false);
		}
		// The road and its children leave the scene here, so only copies made by Instantiate take
		// part in frames and finds.
		road.MakePrefab ();
		return road;
	}

	// The trigger reaches ahead both ways, since the lane gives the direction.
	static GameObject Car (string name, float length) {
		GameObject car = new GameObject (name);
		car.tag = "Cars";
		car.AddComponent<CarController> ();
		car.AddComponent<Rigidbody2D> ();
		// The solid body, added first so that collider2D gives it, is as long as the car. The
		// trigger after it is 8 longer, reaching 4 past each end.
		Box (car, length, 2, false);
		Box (car, length + 8, 2, true);
		car.MakePrefab ();
		return car;
	}
}
