/*
 * Drives the game through Program's scene builders and commands, then checks what the scripts do.
 * On the menu it covers the saved control choice, toggles, modal and quitting. In the level it
 * covers the tap overlay, joystick and tilt motion, road spawning and scoring, traffic, death and
 * restart. The engine stub keeps scenes, input and saved values in static state, so the
 * constructor resets that state, fixes the random seed and re-registers the scenes before every
 * test. Load queues a scene and runs three frames: the first builds it, the second runs Start and
 * Update, the third another Update.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests take turns.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each job of the game through the start's scenes and commands, then the rules they rest on.
public class JobTests {
	public JobTests () {
		// DeleteAll also removes prefs.txt from the working folder, so no saved value outlives a
		// test.
		PlayerPrefs.DeleteAll ();
		Input.touching = false;
		Input.acceleration = Vector3.zero;
		Application.hasQuit = false;
		// A fixed seed makes every Random.Range result repeat from run to run.
		Random.seed = 3;
		Program.Register ();
	}

	static void Load (string level) {
		Application.LoadLevel (level);
		Program.Step (3);
	}

	static T Get<T> (string name) {
		return GameObject.Find (name).GetComponent<T> ();
	}

	static GameObject Player {
		get { return GameObject.Find ("Player"); }
	}

	// Puts the player on the oldest trigger of that name that is left, for one frame.
	static void Touch (string trigger) {
		Player.transform.position = GameObject.Find (trigger).transform.position;
		// One frame is enough for physics to send the trigger messages.
		Program.Step (1);
	}

	[Theory]
	[InlineData (0, true)]
	[InlineData (2, false)]
	public void MenuShowsRecordAndSavedControl (int saved, bool joystick) {
		PlayerPrefs.SetInt ("Record", 7);
		PlayerPrefs.SetInt ("ControlIndex", saved);
		Load ("MainMenu");
		Assert.Equal ("Best Record: 7", Get<Text> ("RecordText").text);
		Assert.Equal (joystick ? 1 : 2, PlayerPrefs.GetInt ("ControlIndex"));
		Assert.Equal (joystick, Get<Toggle> ("Joystick").isOn);
		Assert.Equal (!joystick, Get<Toggle> ("Gyroscope").isOn);
	}

	[Fact]
	public void TogglesSaveTheControlAndOtherIndexesChangeNothing () {
		Load ("MainMenu");
		Program.Run ("gyroscope");
		Assert.Equal (2, PlayerPrefs.GetInt ("ControlIndex"));
		// An index that is neither 1 nor 2 leaves the saved value as it was.
		Get<MainMenuController> ("MainMenu").ChangeControlType (3);
		Assert.Equal (2, PlayerPrefs.GetInt ("ControlIndex"));
		Program.Run ("joystick");
		Assert.Equal (1, PlayerPrefs.GetInt ("ControlIndex"));
	}

	[Fact]
	public void PlayLoadsTheLevel () {
		Load ("MainMenu");
		Program.Run ("play");
		Assert.Equal ("Standart", Application.loadedLevelName);
		Assert.NotNull (Player);
	}

	[Fact]
	public void EscapeInTheMenuQuits () {
		Load ("MainMenu");
		StringWriter output = new StringWriter ();
		// Output goes to a StringWriter while the command runs and then back to standard output,
		// so the quit message can be checked.
		System.Console.SetOut (output);
		Program.Run ("escape");
		System.Console.SetOut (new StreamWriter (System.Console.OpenStandardOutput ()) { AutoFlush = true });
		Assert.True (Application.hasQuit);
		Assert.Contains ("СLOSE", output.ToString ());
	}

	[Fact]
	public void ModalShowsAndHides () {
		Load ("MainMenu");
		CanvasGroup modal = Get<CanvasGroup> ("Modal");
		Program.Run ("open");
		Assert.True (modal.alpha == 1 && modal.blocksRaycasts && modal.interactable);
		Program.Run ("close");
		Assert.True (modal.alpha == 0 && !modal.blocksRaycasts && !modal.interactable);
	}

	[Fact]
	public void TapHidesTheOverlayAndGivesControl () {
		Load ("Standart");
		Program.Run ("hold 0 50");
		// Before the tap, the drag moves nothing.
		Assert.Equal (0, Player.GetComponent<Rigidbody2D> ().velocity.y);
		Program.Run ("release");
		Program.Run ("tap");
		Assert.True (Get<CanvasGroup> ("TtoStar").alpha == 0 && !Get<CanvasGroup> ("TtoStar").blocksRaycasts);
		Program.Run ("hold 0 50");
		Assert.True (Player.GetComponent<Rigidbody2D> ().velocity.y > 0);
	}

	[Theory]
	[InlineData (1, 50, 0, 270)]
	[InlineData (1, -50, 0, 90)]
	[InlineData (7, 0, 50, 0)]
	[InlineData (7, 0, -50, 180)]
	[InlineData (7, 8, 40, 0)]
	[InlineData (7, -10, -40, 90)]
	public void JoystickMovesAndTurnsThePlayer (int control, float dx, float dy, int facing) {
		PlayerPrefs.SetInt ("ControlIndex", control);
		Load ("Standart");
		Program.Run ("tap");
		Program.Run ("hold " + dx + " " + dy);
		Vector2 velocity = Player.GetComponent<Rigidbody2D> ().velocity;
		Assert.Equal (dx / 50 * 1.2f * 13.5f, velocity.x, 3);
		Assert.Equal (dy / 50 * 1.2f * 13.5f, velocity.y, 3);
		Assert.Equal (facing, Program.Facing (Player.transform));
		Assert.Equal (1, Player.GetComponent<Animator> ().GetInteger ("speed"));
		Program.Run ("release");
		Assert.Equal (0, Player.GetComponent<Animator> ().GetInteger ("speed"));
	}

	[Theory]
	[InlineData (0, 0.2f, 0, 13.5f)]
	[InlineData (0, -0.5f, 0, 0)]
	[InlineData (0, -0.8f, 0, -8.1f)]
	[InlineData (0.25f, -0.5f, 2.7f, 0)]
	public void TiltMovesThePlayer (float ax, float ay, float vx, float vy) {
		PlayerPrefs.SetInt ("ControlIndex", 2);
		Load ("Standart");
		Program.Run ("tap");
		Program.Run ("tilt " + ax + " " + ay);
		Assert.Null (GameObject.Find ("CNJoystick"));
		Assert.Equal (vx, Player.GetComponent<Rigidbody2D> ().velocity.x, 3);
		Assert.Equal (vy, Player.GetComponent<Rigidbody2D> ().velocity.y, 3);
	}

	[Fact]
	public void CrossingARoadScoresAndSpawnsTheNext () {
		Load ("Standart");
		Player.transform.position = new Vector3 (200, 300);
		// Five seconds after the player is moved far off, the camera sits 10 above the player's y
		// of 300.
		Program.Step (300);
		Assert.Equal (310, GameObject.FindWithTag ("MainCamera").transform.position.y, 1);
		Program.Run ("tap");
		Touch ("Start");
		GameObject road = GameObject.Find ("Road_1");
		// The next 30 high road comes 30 above the gap: 0 + (30 + 30) / 2 + 30 = 60.
		Assert.Equal (60, road.transform.position.y);
		Touch ("Finish");
		Program.Step (1);
		Assert.Equal ("1", Get<Text> ("Score").text);
		Assert.Equal ("Record: 1", Get<Text> ("Best").text);
		// Crossing scores one point, sets the shown record and leaves the player moving up at
		// 13.5.
		Assert.Equal (13.5f, Player.GetComponent<Rigidbody2D> ().velocity.y);
	}

	[Fact]
	public void RoadsComeInPrefabOrderAndRampTheTraffic () {
		Load ("Standart");
		for (int i = 1; i <= 5; i++)
			Touch ("Start");
		float[] heights = { 30, 30, 40, 40, 50, 50 };
		for (int i = 1; i <= 5; i++) {
			Transform road = GameObject.Find ("Road_" + i).transform, last = GameObject.Find ("Road_" + (i - 1)).transform;
			Assert.Equal (heights[i], road.gameObject.collider2D.bounds.size.y);
			// Each road sits its own half height, the last road's half height and 30 above the one
			// before, so Road_2 is at 60 + (40 + 30) / 2 + 30 = 125.
			Assert.Equal (last.position.y + (heights[i] + heights[i - 1]) / 2 + 30, road.position.y);
		}
		Program.Step (1);
		// After five roads, the level speed has risen from 25 to 31 while maxGenTime is still 1.7.
		Assert.Equal (31, Get<LevelControl> ("LevelController").speed);
		Assert.Equal (1.7f, Get<LevelControl> ("LevelController").maxGenTime, 3);
	}

	[Fact]
	public void GeneratorsSendCarsToTheirDestroyers () {
		Load ("Standart");
		Assert.Equal (SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// Lane 1 of Road_0 lies at y -5 and runs right, so its first car moves with positive x at
		// a speed between 20 and 25.
		GameObject first = GameObject.FindGameObjectsWithTag ("Cars").First (c => c.transform.position.y == -5);
		CarController car = first.GetComponent<CarController> ();
		Assert.InRange (car.speed, 25 * 0.8f, 25);
		Assert.True (first.GetComponent<Rigidbody2D> ().velocity.x > 0);
		int frames = 0;
		while (GameObject.FindGameObjectsWithTag ("Cars").Count (c => c.transform.position.y == -5) < 2 && frames++ < 200)
			Program.Step (1);
		// The next car in that lane comes between 0.85 and 1.7 seconds later, give or take one
		// frame.
		Assert.InRange (frames * Program.DeltaTime, 0.85f - Program.DeltaTime, 1.7f + Program.DeltaTime);
		// Five more seconds carry the first car the 90 from its generator to its destroyer, even
		// at 20 a second.
		Program.Step (300);
		Assert.DoesNotContain (first, GameObject.FindGameObjectsWithTag ("Cars"));
	}

	[Fact]
	public void OnlyTheLaterCarTakesTheOthersSpeed () {
		Load ("Standart");
		GameObject[] cars = GameObject.FindGameObjectsWithTag ("Cars").OrderBy (c => c.GetComponent<CarController> ().tCarIndex).ToArray ();
		cars[0].GetComponent<CarController> ().speed = 10;
		cars[1].GetComponent<CarController> ().speed = 20;
		// Boxes touch when twice the gap between centres is under the sum of their sizes. For two
		// 4 long cars the centres end 5 apart: 10 < 8 fails for the two bodies, but 10 < 16 holds
		// for one car's 12 long trigger against the other's body.
		float gap = (cars[0].collider2D.bounds.size.x + cars[1].collider2D.bounds.size.x) / 2 + 1;
		cars[1].transform.position = cars[0].transform.position + new Vector3 (gap, 0);
		Program.Step (1);
		// Only the later-made car slows to match, and the earlier one keeps 10.
		Assert.Equal (10, cars[0].GetComponent<CarController> ().speed);
		Assert.Equal (10, cars[1].GetComponent<CarController> ().speed);
	}

	[Theory]
	[InlineData (0, 1)]
	[InlineData (5, 5)]
	public void DyingStopsTheCarAndSavesABeatenRecord (int record, int saved) {
		PlayerPrefs.SetInt ("Record", record);
		Load ("Standart");
		Program.Run ("tap");
		Touch ("Start");
		Touch ("Finish");
		CarController car = GameObject.FindGameObjectsWithTag ("Cars")[0].GetComponent<CarController> ();
		Player.transform.position = car.transform.position;
		Program.Step (1);
		Assert.True (car.culprit);
		Assert.Equal (saved, PlayerPrefs.GetInt ("Record"));
		Assert.True (Player.GetComponent<Animator> ().GetBool ("death"));
		Assert.True (Player.GetComponent<PolygonCollider2D> ().isTrigger);
		Assert.True (GameObject.FindWithTag ("GameoverUI").GetComponent<CanvasGroup> ().alpha == 1);
		// A second later the culprit has stopped, every other generator still generates, the death
		// sound has risen and the camera's sound has dropped.
		Program.Step (60);
		Assert.Equal (0, car.speed);
		Assert.All (GameObject.FindGameObjectsWithTag ("Generator"), g => Assert.Equal (g.GetComponent<CarCreator> ().tCCIndex != car.CreatorIndex, g.GetComponent<CarCreator> ().needGen));
		Assert.True (Get<AudioSource> ("DeathSound").volume > 0.1f);
		Assert.True (GameObject.FindWithTag ("MainCamera").GetComponent<AudioSource> ().volume < 1);
	}

	[Fact]
	public void RestartBuildsTheLevelAfresh () {
		Load ("Standart");
		Touch ("Start");
		Program.Run ("restart");
		// Restart reloads the scene, so the road added by the Start touch is gone and the level's
		// values are back at their starting figures.
		Assert.Null (GameObject.Find ("Road_1"));
		Assert.Equal (2, Get<LevelControl> ("LevelController").CarCreatorIndex);
		Assert.Equal (25, Get<LevelControl> ("LevelController").speed);
		Assert.Equal (1.7f, Get<LevelControl> ("LevelController").maxGenTime, 3);
	}

	[Fact]
	public void EscapeInTheLevelGoesBackToTheMenu () {
		Load ("Standart");
		Program.Run ("escape");
		Assert.Equal ("MainMenu", Application.loadedLevelName);
	}
}
