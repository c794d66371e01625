/*
 * Checks the game end to end through Player's scene. Each test builds the scene with Play or
 * PlayFile, steps frames, may press cells through Player.Drag, and then reads the grid, nodes,
 * connectors and stored wires, the prefs and the captured log. The constructor resets the engine,
 * the prefs file and the session flag, because the game keeps this state in statics that would
 * otherwise carry over between tests. Play relies on the Level1 and Level2 files in Resources,
 * while PlayFile writes a level of the test's own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state (levelList, currentLevel, sessionStarted, PlayerPrefs).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of JOBS.md, then the rules they rest on: each builds Player's scene, runs frames
/// and drags over cells as a player would.
/// </summary>
public class GameTests {
	/// <summary>
	/// Together these three wires finish Level1, as the winning tests show; wire1 runs from node
	/// 1,2 up to 1,4 and then across to node 3,4.
	/// </summary>
	const string wire1 = "1,2 1,3 1,4 2,4 3,4", wire2 = "5,4 6,4 6,5 6,6 6,7 5,7", wire3 = "3,7 2,7 1,7";
	readonly StringWriter log = new StringWriter();
	GameObject manager;
	
	public GameTests() {
		// xUnit builds a new instance for each test, so every test starts with no components or
		// coroutines, time at 0, no prefs file, and a levelList that the first frame rebuilds.
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		ContainerClass.sessionStarted = false;
		// Debug.Log writes to standard error, so the log holds the analytics, sound and ad
		// messages that the tests look for.
		Console.SetError(log);
	}
	
	GameManager game { get { return manager.GetComponent<GameManager>(); } }
	GridScript grid { get { return manager.GetComponent<GridScript>(); } }
	GameObject Cell(int x, int y) { return manager.GetComponent<CreateGridScript>().GridArray[x, y]; }
	NodeScript Node(int x, int y) { return Cell(x, y).GetComponent<NodeScript>(); }
	ConnectionObjectScript Connector(int x, int y) { return Cell(x, y).GetComponent<ConnectionObjectScript>(); }
	/// <summary>
	/// A cell's pipe is the mesh on its child named graphics; emptyMesh means no pipe is shown.
	/// </summary>
	Mesh Pipe(int x, int y) { return Cell(x, y).transform.FindChild("graphics").GetComponent<MeshFilter>().mesh; }
	
	void Play(int level, params string[] drags) {
		manager = Player.BuildScene();
		LevelContainerScript.currentLevel = level - 1;
		Engine.Step();
		foreach(string drag in drags) {
			// Each drag must parse, so a typo fails the test here rather than later.
			Assert.True(Player.Drag(drag));
		}
		Engine.Step();	//lamps and fuses see their partners a frame later
	}
	
	// A level of the test's own, the only one in the list; no file is written when text is null.
	void PlayFile(string levelName, string text, params string[] drags) {
		if(text != null) {
			File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", levelName + ".txt"), text);
		}
		// Reset clears any scene that an earlier PlayFile built in the same test and rereads the
		// prefs. Because sessionStarted is set, the container's Awake keeps this one-level list
		// instead of listing Level1 and Level2.
		Engine.Reset();
		GameObject level = new GameObject(levelName);
		level.AddComponent<LevelScript>().levelName = levelName;
		LevelContainerScript.levelList = new List<GameObject> { level };
		ContainerClass.sessionStarted = true;
		Play(1, drags);
	}
	
	// Counts the live copies of the object it is put on, the original included, in each frame.
	class Counted : MonoBehaviour {
		public static int live;
		/// <summary>
		/// Instantiate copies components field by field, so every copy made after Counted is added
		/// carries one; the prefab also counts, since it is active.
		/// </summary>
		void Update() { live++; }
	}
	
	[Fact]
	public void StartLevelFillsTheGridAndLinksLampsAndFuses() {
		Play(1);
		for(int x = 0; x < 10; x++) {
			for(int y = 0; y < 10; y++) {
				Assert.NotNull(Cell(x, y));
			}
		}
		// The connector at 4,4 is linked to the nodes on either side of it, in the order left then
		// right.
		Assert.Equal(new[] { Node(3, 4), Node(5, 4) }, Connector(4, 4).connectLists);
		Assert.Equal(new[] { Node(3, 7), Node(5, 7) }, Connector(4, 7).connectLists);
		Assert.Same(Cell(4, 7), Node(5, 7).connectorGameObject);
		Assert.True(grid.enabled);
	}
	
	[Fact]
	public void MissingOrUnreadableLevelFileLinksNothingAndKeepsDraggingOff() {
		// The first case has no file. In the second, the third cell of row 0, "5", isn't four
		// characters long, so Load stops there and returns false.
		foreach(string[] file in new[] { new[] { "Missing", null }, new[] { "Broken", "151H 121- 5" } }) {
			PlayFile(file[0], file[1]);
			Assert.False(manager.GetComponent<ReadTextFile>().Load());
			Assert.False(grid.enabled);
		}
		// These read the second scene: the cells made before the bad one exist, but no connector
		// got its nodes and no node got its connector.
		Assert.Empty(Connector(0, 0).connectLists);
		Assert.Null(Node(1, 0).connectorGameObject);
	}
	
	[Fact]
	public void DrawWireLaysPipesAndConnectsBothNodes() {
		Play(1, wire1);
		// The stored wire lists its cells from the pressed node to the node where the drag ended.
		Assert.Equal(new[] { Node(1, 2).gameObject, Cell(1, 3), Cell(1, 4), Cell(2, 4), Cell(3, 4) }, grid.listContainer[0]);
		Assert.Same(Cell(3, 4), Node(1, 2).connectedToGameObject);
		Assert.Same(Cell(1, 2), Node(3, 4).connectedToGameObject);
		Assert.True(Node(1, 2).connected && Node(3, 4).connected);
		// The straight cells get pipeMesh3 and the turn at 1,4 gets curvedPipeMesh. The vertical
		// straight is turned 270° about z and the corner not at all, compared through Quaternion's
		// approximate ==.
		Assert.Equal(new[] { grid.pipeMesh3, grid.curvedPipeMesh, grid.pipeMesh3 }, new[] { Pipe(1, 3), Pipe(1, 4), Pipe(2, 4) });
		Assert.True(Cell(1, 3).transform.rotation == Quaternion.Euler(0, 0, 270));
		Assert.True(Cell(1, 4).transform.rotation == Quaternion.Euler(0, 0, 0));
		Assert.Same(grid.BluePipeTexture, Cell(2, 4).transform.FindChild("graphics").renderer.material.mainTexture);
	}
	
	[Fact]
	public void WireToOtherColourSameTypeOrBesideStartIsNotMade() {
		Play(2, "8,1 9,1", "0,1 0,2 0,3 0,4 0,5 0,6 0,7 0,8", "0,1 0,0 1,0 2,0 3,0 4,0 5,0 6,0 7,0 8,0 9,0 9,1");
		Assert.Empty(grid.listContainer);
		Assert.False(Node(0, 1).connected || Node(8, 1).connected || Node(9, 1).connected || Node(0, 8).connected);
	}
	
	[Fact]
	public void ChangeWiresCutsThePathAndBreaksStoredWires() {
		// Going back from 1,6 onto 1,5 shortens the selection so it ends at 1,5, and 1,6 shows the
		// empty mesh again.
		Play(1, "1,2 1,3 1,4 1,5 1,6 1,5");
		Assert.Equal(new[] { Cell(1, 2), Cell(1, 3), Cell(1, 4), Cell(1, 5) }, grid.selection);
		Assert.Same(grid.emptyMesh, Pipe(1, 6));
		
		// Each round redraws wire1 first, then breaks it in one of three ways: pressing its end
		// node, pressing one of its cells, or drawing another wire across it. In every case the
		// stored wire goes and node 3,4 is freed.
		foreach(string breaking in new[] { "3,4", "2,4", "3,7 2,7 2,6 2,5 2,4 2,3 2,2 1,2" }) {
			Player.Drag(wire1);
			Assert.True(Node(1, 2).connected);
			Player.Drag(breaking);	//a node, a cell, and a wire drawn across it
			Assert.DoesNotContain(grid.listContainer, wire => wire.Contains(Cell(1, 3)));
			Assert.False(Node(3, 4).connected);
			Assert.Null(Node(3, 4).connectedToGameObject);
		}
	}
	
	[Fact]
	public void ClosedCircuitLightsLampAndFuseAndBreakingAWirePutsThemOut() {
		// Three wires on level 2 light the lamp at 3,1 and the fuse at 7,1 but leave 3,8 unlit, so
		// the level isn't won and dragging stays on.
		Play(2, "0,1 0,2 1,2 2,2 2,1", "4,1 4,2 5,2 6,2 6,1", "8,1 8,2 9,2 9,1");
		foreach(ConnectionObjectScript lit in new[] { Connector(3, 1), Connector(7, 1) }) {
			Assert.True(lit.correctlyWired);
			Assert.True(lit.ContineousParticle);
		}
		Assert.True(Connector(7, 1).ContineousParticle.GetComponent<ParticleSystem>().loop);
		Assert.False(Connector(3, 8).correctlyWired);
		Assert.True(grid.enabled);
		
		// Pressing 5,2, a cell of the second wire, breaks that wire, and both connectors go out.
		Player.Drag("5,2");
		foreach(ConnectionObjectScript lit in new[] { Connector(3, 1), Connector(7, 1) }) {
			Assert.False(lit.correctlyWired);
			Assert.False(lit.ContineousParticle);
		}
	}
	
	[Fact]
	public void LampFedByTwoFusesMakesOneParticle() {
		// A row of ten cells, each "560-". The level has ten rows, and the final "\n" leaves an
		// eleventh, empty line that Load never reads.
		string empty = "560- 560- 560- 560- 560- 560- 560- 560- 560- 560-\n";
		PlayFile("TwoFuses", empty + "110R 560- 132- 142H 132- 560- 560- 560- 560- 560-\n" + empty + empty
			+ "560- 560- 560- 560- 560- 560- 121- 151H 121- 560-\n" + empty
			+ "560- 560- 560- 560- 560- 560- 121- 560- 560- 110R\n"
			+ "110R 560- 133- 143H 133- 560- 560- 560- 560- 560-\n" + empty + empty,
			"0,1 0,2 1,2 2,2 2,1", "0,7 0,8 1,8 2,8 2,7", "4,1 5,1 5,2 5,3 5,4 6,4", "4,7 5,7 5,6 6,6");
		// Counted is added only after the fuse wires are built, so only copies of the lamp
		// particle made from now on carry it.
		manager.GetComponent<CreateGridScript>().particleEffectActivation.AddComponent<Counted>();
		Player.Drag("8,4 8,5 9,5 9,6");	//the lamp's CPU wire, with both fuses lit
		// One more frame is needed, since lamps and fuses see their partners a frame later.
		Engine.Step();
		Assert.True(Connector(7, 4).correctlyWired);
		Counted.live = 0;
		// A single frame counts one Update for each live carrier, so a second lamp particle would
		// make the count 3.
		Engine.Step();
		Assert.Equal(2, Counted.live);	//the lamp's particle and its prefab
	}
	
	[Fact]
	public void WinningSavesUnlocksAndOpensTheMenuTwoSecondsLater() {
		Play(1, wire1, wire2, wire3);
		// Winning turns dragging off, saves the flags and moves currentLevel on to the next
		// level's index.
		Assert.False(grid.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("FinishedLevel1"));
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel2"));
		Assert.Equal(1, LevelContainerScript.currentLevel);
		Assert.Contains("analytics: level 1", log.ToString());
		// Together these waits place the menu's opening between 1.8 and 2.2 s after the win.
		Player.Wait(1.8f);
		Assert.False(game.levelFinishedMenu.activeSelf);
		Player.Wait(0.4f);
		Assert.True(game.levelFinishedMenu.activeSelf);
		Assert.False(game.finishedAllLevelsMenu.activeSelf);
		Assert.Contains("sound: levelFinished", log.ToString());
		Assert.Contains("ad shown", log.ToString());
	}
	
	[Fact]
	public void WinningTheLastLevelOpensTheAllLevelsMenu() {
		// Six wires win level 2, the last of Player's levels.
		Play(2, "0,1 0,2 1,2 2,2 2,1", "4,1 4,2 5,2 6,2 6,1", "8,1 8,2 9,2 9,1", "0,8 0,7 1,7 2,7 2,8", "4,8 4,7 5,7 6,7 6,8", "8,8 8,7 9,7 9,8");
		Player.Wait(2.2f);
		Assert.True(game.finishedAllLevelsMenu.activeSelf);
		Assert.False(game.levelFinishedMenu.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("FinishedLevel2"));
	}
	
	[Fact]
	public void SavedProgressLoadsIntoTheLevelsOfTheNextRun() {
		Play(1, wire1, wire2, wire3);
		// Reset drops the in-memory prefs, so the next run sees only what reached PlayerPrefs.txt.
		// Clearing sessionStarted lets the container rebuild levelList, and its levels read their
		// flags in Awake.
		Engine.Reset();
		ContainerClass.sessionStarted = false;
		Play(2);
		LevelScript level1 = LevelContainerScript.levelList[0].GetComponent<LevelScript>();
		LevelScript level2 = LevelContainerScript.levelList[1].GetComponent<LevelScript>();
		Assert.True(level1.finished && level1.unlocked && level2.unlocked);
		Assert.False(level2.finished);
	}
	
	[Fact]
	public void DeleteSavesButtonClearsPrefsAndFinishedFlags() {
		Play(1, wire1, wire2, wire3);
		// 11,0 is where BuildScene placed the delete button.
		Player.Drag("11,0");
		Assert.Equal(0, PlayerPrefs.GetInt("FinishedLevel1"));
		Assert.False(File.Exists("PlayerPrefs.txt"));
		Assert.False(LevelContainerScript.levelList[0].GetComponent<LevelScript>().finished);
	}
}
