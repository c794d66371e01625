/*
 * Runs the game without Unity. BuildScene assembles the level container and the game scene from
 * placeholder objects. Main picks the level from the first argument and steps one frame, so every
 * script's Awake and Start run. It then plays each line of standard input as a drag through Drag.
 * Wait keeps stepping frames so delayed coroutines can finish, the prefs are written to their
 * file, and Print reports the lamps and fuses, the stored wires, the menus shown and each level's
 * flags. The tests build their scenes through BuildScene and press through Drag and Wait the same
 * way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds what the scenes hold, with blank placeholders for the art, turns
/// the drags read from standard input into mouse frames, and prints the state of the level.
/// Usage: echo "1,2 1,3 1,4 2,4 3,4" | dotnet run --project examples/Player -- 1
/// </summary>
public static class Player {
	/// <summary>
	/// Each name becomes a LevelScript.levelName. ReadTextFile loads Resources/&lt;name&gt;.txt by
	/// it, and LevelScript builds its Finished and Unlocked pref keys from it; only the first name
	/// is unlocked when built.
	/// </summary>
	static readonly string[] levelNames = { "Level1", "Level2" };

	static void Main(string[] args) {
		GameObject manager = BuildScene();
		// As the level menu's button would.
		LevelContainerScript.currentLevel = (args.Length > 0 ? int.Parse(args[0]) : 1) - 1;
		// The level index must be set before this first Step, because the Step runs every Awake
		// and Start and ReadTextFile reads levelList[currentLevel]. An argument of 2 gives index
		// 1, Level2; no argument gives 0, and a non-numeric argument throws from int.Parse.
		Engine.Step();
		string line;
		// Each line is one drag; a line that can't be read is reported on standard error and
		// skipped, and the lines after it still play.
		while((line = Console.ReadLine()) != null) {
			if(!Drag(line)) {
				Console.Error.WriteLine("can't read the drag \"" + line + "\"; write cells as x,y separated by spaces");
			}
		}
		// Steps about 150 frames of 0.02 s, so coroutines waiting on WaitForSeconds get to run;
		// the tests show the menu opening about two seconds after a win.
		Wait(3);
		PlayerPrefs.Save();	//as Unity does on quit
		Print(manager);
	}

	/// <summary>
	/// The level container with its levels, and the game scene "Scene1"; returns its manager object.
	/// </summary>
	public static GameObject BuildScene() {
		GameObject container = new GameObject("LevelContainer");
		// The container's Awake lists its child objects as levels. AddComponent doesn't call Awake
		// here; only the first Engine.Step does, so the levels added below are still found.
		container.AddComponent<LevelContainerScript>();
		foreach(string levelName in levelNames) {
			GameObject level = new GameObject(levelName);
			level.transform.parent = container.transform;
			LevelScript levelScript = level.AddComponent<LevelScript>();
			levelScript.levelName = levelName;
			// LevelScript.Awake can later set unlocked from saved prefs, but it never clears it.
			levelScript.unlocked = levelName == levelNames[0];
		}
		
		Application.loadedLevelName = "Scene1";
		GameObject manager = new GameObject("GameManager");
		// Components are registered in this order, which is also the order in which Engine.Step
		// calls their Awake, Start and Update within a frame.
		CreateGridScript grid = manager.AddComponent<CreateGridScript>();
		GameManager game = manager.AddComponent<GameManager>();
		GridScript drag = manager.AddComponent<GridScript>();
		// While it is disabled, Engine.Step skips its Start and Update; the tests show it stays
		// off when the level file is missing or can't be read.
		drag.enabled = false;	//GameManager enables it
		// ReadTextFile.Load finds the grid with GetComponent, so it has to sit on the same object
		// as CreateGridScript.
		game.m_readTextFile = manager.AddComponent<ReadTextFile>();
		manager.AddComponent<AudioSource>();
		
		// The Collider lets Physics.Raycast hit copies of the prefab for mouse presses, and the
		// Renderer gives each copy its own material to tint.
		grid.prefabNode = Placeholder("node", typeof(Collider), typeof(Renderer));
		grid.emptyCellPrefab = Placeholder("emptyCell", typeof(Collider), typeof(Renderer));
		grid.lampPrefab = Placeholder("lamp", typeof(Collider), typeof(Renderer));
		grid.fusePrefab = Placeholder("fuse", typeof(Collider), typeof(Renderer));
		grid.tutorialBlockPrefab = Placeholder("tutorialBlock", typeof(Collider), typeof(Renderer));
		grid.cpuModel = Placeholder("cpuModel", typeof(Collider), typeof(Renderer));
		grid.nodeGraphics = Placeholder("nodeGraphics", typeof(MeshFilter), typeof(Renderer));
		grid.emptyCellGraphics = Placeholder("emptyCellGraphics", typeof(MeshFilter), typeof(Renderer));
		// Particle builds a prefab with one child, since Instantiate copies child objects too.
		grid.particleEffectActivation = Particle("lampParticle");
		grid.particleEffectActivationFuse = Particle("fuseParticle");
		// One shared 1×1 texture serves all four colours of fuses, lamps and nodes, so those can't
		// be told apart by texture.
		grid.blueFuseTexture = grid.redFuseTexture = grid.greenFuseTexture = grid.yellowFuseTexture = new Texture2D(1, 1);
		grid.blueLampTexture = grid.redLampTexture = grid.greenLampTexture = grid.yellowLampTexture = new Texture2D(1, 1);
		grid.blueNodeTexture = grid.RedNodeTexture = grid.greenNodeTexture = grid.yellowNodeTexture = new Texture2D(1, 1);
		
		// Each mesh and pipe texture is a separate named object, so the tests can tell by identity
		// which pipe shape and colour a cell shows.
		drag.pipeMesh = new Mesh { name = "pipeMesh" };
		drag.pipeMesh2 = new Mesh { name = "pipeMesh2" };
		drag.pipeMesh3 = new Mesh { name = "pipeMesh3" };
		drag.curvedPipeMesh = new Mesh { name = "curvedPipeMesh" };
		drag.curvedPipeMesh2 = new Mesh { name = "curvedPipeMesh2" };
		drag.curvedPipeMesh3 = new Mesh { name = "curvedPipeMesh3" };
		drag.extraLongCurvedPipeMesh = new Mesh { name = "extraLongCurvedPipeMesh" };
		drag.extraLongPipeMesh = new Mesh { name = "extraLongPipeMesh" };
		drag.emptyMesh = new Mesh { name = "emptyMesh" };
		drag.redPipeTexture = new Texture2D(1, 1) { name = "red" };
		drag.BluePipeTexture = new Texture2D(1, 1) { name = "blue" };
		drag.greenPipeTexture = new Texture2D(1, 1) { name = "green" };
		drag.YellowPipeTexture = new Texture2D(1, 1) { name = "yellow" };
		drag.clickNodeParticleEffect = Placeholder("clickParticle");
		drag.activationAudioList.Add(new AudioClip { name = "activation" });
		
		game.levelFinishedAudio = new AudioClip { name = "levelFinished" };
		game.pauseButton = Menu("pauseButton");
		game.resetButton = Menu("resetButton");
		game.levelFinishedMenu = Menu("levelFinishedMenu");
		game.finishedAllLevelsMenu = Menu("finishedAllLevelsMenu");
		game.levelAdGO = new GameObject("ad");
		game.levelAdGO.AddComponent<SfAd>();
		
		GameObject deleteButton = new GameObject("deleteSaveGames");	//the menu's button, beside the grid
		deleteButton.AddComponent<DeleteSaveGames>();
		deleteButton.AddComponent<Collider>();
		// x = 11 lies outside the 10×10 grid of cells 0 to 9, so the drag "11,0" presses this
		// button alone.
		deleteButton.transform.position = new Vector3(11, 0, 0);
		return manager;
	}

	// Prefabs lie far from the grid, where no ray meets them.
	static GameObject Placeholder(string name, params Type[] componentTypes) {
		GameObject prefab = new GameObject(name);
		prefab.transform.position = new Vector3(-100, -100, 0);
		foreach(Type type in componentTypes) {
			// Adds the component by class name, which reflection resolves to the first Component
			// type of that name in the loaded assemblies.
			prefab.AddComponent(type.Name);
		}
		return prefab;
	}

	static GameObject Particle(string name) {
		GameObject particle = Placeholder(name, typeof(ParticleSystem));
		Placeholder(name + "Child", typeof(ParticleSystem)).transform.parent = particle.transform;
		return particle;
	}

	static GameObject Menu(string name) {
		GameObject menu = new GameObject(name);
		menu.SetActive(false);
		return menu;
	}

	/// <summary>
	/// Presses on the first cell of "x,y x,y ...", moves on one cell a frame and lets go after the
	/// last. False, with nothing done, when the line can't be read.
	/// </summary>
	public static bool Drag(string line) {
		List<int[]> cells = new List<int[]>();
		// Runs of spaces are allowed; an empty or blank line gives no cells and returns false
		// below.
		foreach(string cell in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
			string[] xy = cell.Split(',');
			// Every cell must be exactly two integers: "3,4" passes, but "3" and "3,4,5" fail. One
			// bad cell rejects the whole line before the mouse moves.
			if(xy.Length != 2 || !int.TryParse(xy[0], out int x) || !int.TryParse(xy[1], out int y)) {
				return false;
			}
			cells.Add(new[] { x, y });
		}
		if(cells.Count == 0) {
			return false;
		}
		// Example "1,2 1,3": the first Step presses at 1,2, so Input.down is set and the raycast
		// there calls OnMouseDown. The next Step holds at 1,3, and the release below adds a third
		// frame with Input.up set.
		foreach(int[] cell in cells) {
			Engine.SetMouse(cell[0], cell[1], true);
			Engine.Step();
		}
		Engine.SetMouse(cells[cells.Count - 1][0], cells[cells.Count - 1][1], false);
		Engine.Step();
		return true;
	}

	public static void Wait(float seconds) {
		// Example: Wait(0.4f) steps about 20 frames of 0.02 s; a zero or negative time steps none.
		float end = Engine.time + seconds;
		while(Engine.time < end) {
			Engine.Step();
		}
	}

	static string Cell(GameObject o) {
		// Cells sit at their grid coordinates, so a position prints in the same x,y form that Drag
		// reads.
		return o.transform.position.x + "," + o.transform.position.y;
	}

	static void Print(GameObject manager) {
		GameManager game = manager.GetComponent<GameManager>();
		foreach(GameObject activationObject in game.activationObjectList) {
			ConnectionObjectScript connector = activationObject.GetComponent<ConnectionObjectScript>();
			// Type 2 prints as a lamp and any other type as a fuse; the colour number prints as
			// its GameManager.colors name.
			Console.WriteLine((connector.type == 2 ? "lamp " : "fuse ") + (GameManager.colors) connector.color + " at " + Cell(activationObject) + ": " + (connector.correctlyWired ? "wired" : "not wired"));
		}
		// Each stored wire prints as its cells in drag order, starting from the node where it
		// began.
		foreach(List<GameObject> wire in manager.GetComponent<GridScript>().listContainer) {
			Console.WriteLine("wire " + string.Join(" ", wire.Select(Cell)));
		}
		foreach(GameObject menu in new[] { game.pauseButton, game.resetButton, game.levelFinishedMenu, game.finishedAllLevelsMenu }) {
			if(menu.activeSelf) {
				Console.WriteLine(menu.name + " shown");
			}
		}
		// levelList is static; the container's Awake filled it in the first frame.
		foreach(GameObject level in LevelContainerScript.levelList) {
			LevelScript levelScript = level.GetComponent<LevelScript>();
			Console.WriteLine(levelScript.levelName + " finished=" + levelScript.finished.ToString().ToLower() + " unlocked=" + levelScript.unlocked.ToString().ToLower());
		}
	}
}
