using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	public enum types{CPUNode = 1, lampNode = 2, fuseNode = 3, modelFuse = 4, modelLamp = 5, blank = 6, cpuModel = 7, cpuMini = 8, tutorialBlock = 9};
	/// <summary>
	/// CreateGridScript compares raw ints, not these names; these colour values match its checks.
	/// </summary>
	public enum colors{blue = 1, green = 2, red = 3, yellow = 4, blank = 5};

	private CreateGridScript m_createGridScript;
	public GridScript gridScript;

	public List<GameObject> activationObjectList;
	public List<GameObject> nodesList;
		
	public int m_gridLengthX;
	public int m_gridLengthY;
	
	public GameObject victoryPopup;
	
	public GameObject cursorPrefab;
	
	public ReadTextFile m_readTextFile;
	
	public AudioClip levelFinishedAudio;
	
	public GameObject levelFinishedMenu;
	public  GameObject finishedAllLevelsMenu;
	
	bool initializedLevelEnd;
	
	public GameObject pauseButton;
	public GameObject resetButton;
	
	public GameObject levelAdGO;
	private SfAd levelAdScript;
	
	void Start () {
		sp = Sparrow.GetInstance();
		
		if(levelAdGO != null) {
			levelAdScript = levelAdGO.GetComponent<SfAd>();
		}
		
		victory = false;
		
		initializedLevelEnd = false;
		
		m_createGridScript = GetComponent<CreateGridScript>();	

		// The same list instances CreateGridScript fills, so cells created during Setup show up
		// here.
		activationObjectList = m_createGridScript.activationObjectList;
		nodesList = m_createGridScript.nodeList;
		
		m_gridLengthX = m_createGridScript.gridLengthX;
		m_gridLengthY = m_createGridScript.gridLengthY;
		
		Setup();
	}
	
	// Update is called once per frame
	void Update () {
		// Checked every frame; initializedLevelEnd makes the end-of-level steps run once.
		if(CheckVictory() && !initializedLevelEnd){	//load next level if victory is reached
			if(Application.loadedLevelName == "Scene1" || Application.loadedLevelName =="Scene2") {
				pauseButton.SetActive(false);
			}
			
			resetButton.SetActive(false);
			
			// Must run before the check below, because SaveGame advances currentLevel. With 5
			// levels, finishing index 4 makes currentLevel 5, and 5 + 1 > 5 opens the all-levels
			// menu; finishing index 3 gives 4 + 1 > 5, false.
			SaveGame();
			
			if(LevelContainerScript.currentLevel + 1 > LevelContainerScript.levelList.Count) {
				StartCoroutine(activateAllLevelsFinishedMenu());
			} else if(LevelContainerScript.currentLevel <= LevelContainerScript.levelList.Count) {
				StartCoroutine(activateMenuWait());
			}
			
			
			
			// Stops dragging so the wiring can't change after the win.
			GetComponent<GridScript>().enabled = false;
			initializedLevelEnd = true;
		}
	}
	private IEnumerator activateAllLevelsFinishedMenu() {
		yield return new WaitForSeconds(2.0f);
		finishedAllLevelsMenu.SetActive(true);
		// Needs an AudioSource on this GameObject.
		audio.clip = levelFinishedAudio;
		audio.Play();
		
		ShowAd();
	}
	
	private IEnumerator activateMenuWait() {
		yield return new WaitForSeconds(2.0f);
		levelFinishedMenu.SetActive(true);
		audio.clip = levelFinishedAudio;
		audio.Play();
		
		ShowAd();
	}
	
	private void SaveGame() {
		// Passes the 1-based number of the level just finished, e.g. index 0 gives 1.
		sp.TrackLevel(LevelContainerScript.currentLevel + 1);
		//save finished property
		PlayerPrefs.SetInt("Finished" + LevelContainerScript.levelList[LevelContainerScript.currentLevel].GetComponent<LevelScript>().levelName, 1);
		LevelContainerScript.levelList[LevelContainerScript.currentLevel].GetComponent<LevelScript>().finished = true;
		
		//save global level tracker with determine unlocked level
		LevelContainerScript.currentLevel++;
		
		//save new unlocked properties
		if(LevelContainerScript.currentLevel < LevelContainerScript.levelList.Count) {
			// Skipped after the last level, as there is no next level to unlock.
			LevelContainerScript.levelList[LevelContainerScript.currentLevel].GetComponent<LevelScript>().unlocked = true;
			PlayerPrefs.SetInt("Unlocked" + LevelContainerScript.levelList[LevelContainerScript.currentLevel].GetComponent<LevelScript>().levelName, 1);
		}
		
		PlayerPrefs.Save();
	}
	
    private bool CheckVictory() {
        // An empty list is no win, so a level with no lamps or fuses, or one whose load failed, never
        // ends.
        victory = activationObjectList.Count > 0;

        foreach (GameObject activationObject in activationObjectList) {
            if (activationObject.GetComponent<ConnectionObjectScript>().correctlyWired)
            {
                victory = true;
            }
            else {
                victory = false;
                break;
            }
        }

        return victory;
    }

	private void Setup2(){ //Linking activationObjects to nodes and assigning referene both ways
		for (int i = 0; i < activationObjectList.Count; i++) {
			for (int j = 0; j < nodesList.Count; j++) {
				//link types and colors to connect if they belong together (there is always a node next to each connection)
				ConnectionObjectScript connector = activationObjectList[i].GetComponent<ConnectionObjectScript>();
				NodeScript node = nodesList[j].GetComponent<NodeScript>();
				// A connector can gather several nodes; a node matching none keeps
				// connectorGameObject unset, and one matching several keeps the last.
				if(connector.color == node.color && connector.type == node.type && connector.groupNumber == node.groupNumber) {
					connector.connectLists.Add(node);
					node.connectorGameObject = activationObjectList[i];
				}
			}
		}
	}
		
		
	void OnDestroy () {
	}
	
	private string logOutput;
	private bool showedAd;
	
	private void SetupAds(){
	}
	
	private void adAvailabilityResponse(int isAdAvailable, int hasError) {
		if(isAdAvailable == 1) {
			isAnAdAvailable = true;
		} else {
			isAnAdAvailable = false;
		}
	}
	
	private void ShowAd(){
		if(levelAdScript != null) {
			levelAdScript.ShowAd();
		}
	}
	
	private bool isAnAdAvailable;
	
	private Sparrow sp;
	
	private bool victory;
	
	void Setup(){		//read level information from file
		
		//MAIN SETUP OF EVERYTHING!
		
		m_createGridScript.createGrid();						//create grid array
		
		SetupAds();
		
		
		// If loading fails, nodes stay unlinked and GridScript is not enabled here.
		if(m_readTextFile.Load()) {	// worked fine
			Setup2();
			
			GetComponent<GridScript>().enabled = true;				//so i can start dragging the nodes around
		}
	}
}
