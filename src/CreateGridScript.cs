/*
 * Builds a level's grid cells one at a time. createGrid allocates GridArray at gridLengthX by
 * gridLengthY, which Awake fixes at 10 by 10. Each createSquare call then instantiates one object
 * at world position (x, y), stores it in GridArray[x, y] and names it after its coordinates. The
 * kind of object is chosen from squareColor and type. Colour nodes get a NodeScript and go into
 * nodeList, fuses and lamps get a ConnectionObjectScript and go into activationObjectList, and
 * colour 5 or types 7 and 8 give backdrop, tutorial, non-clickable or CPU cells. GameManager reads
 * both lists in Start and links them by colour, type and group number.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateGridScript : MonoBehaviour {
	bool gridCreated;
	
	public int gridLengthX;
	public int gridLengthY;
	
	public GameObject[,] GridArray;
	
	//prefab variables
	public GameObject tutorialBlockPrefab;
	
	Vector2 lastTouchedPosition;
	
	
	//grid segment gameobjects
	public GameObject prefabNode;
	public GameObject nodeGraphics;
	public GameObject fusePrefab;
	public GameObject lampPrefab;
	public GameObject emptyCellPrefab;
	public GameObject emptyCellGraphics;
	
	public GameObject cpuModel;
	
	public Texture2D blueFuseTexture;
	public Texture2D redFuseTexture;
	public Texture2D greenFuseTexture;
	public Texture2D yellowFuseTexture;
	
	public Texture2D blueLampTexture;
	public Texture2D redLampTexture;
	public Texture2D greenLampTexture;
	public Texture2D yellowLampTexture;
	
	public Texture2D blueNodeTexture;
	public Texture2D RedNodeTexture;
	public Texture2D greenNodeTexture;
	public Texture2D yellowNodeTexture;
	
	public GameObject particleEffectActivation;
	public GameObject particleEffectActivationFuse;
	
	public int createRotation = 270;
	
	//a list to check win condition and link with node
	public List<GameObject> activationObjectList = new List<GameObject>();
	public List<GameObject> nodeList = new List<GameObject>();
	
	void Awake(){
		
		// Awake overwrites any size set in the inspector, so x and y given to createSquare must
		// lie in 0..9 or the GridArray write throws IndexOutOfRangeException.
		gridLengthX = 10;
		gridLengthY = 10;		
	}
	
	//for as long as node variables (like type, colour, rotation) are still public and you can write on them it will work just fine
	public void createSquare(int x, int y, int squareColor, int type, int groupNumber, char rotation) {
		string objectName = string.Empty;
		
		// Any colour other than 5 with a type other than 4 or 5 becomes a colour node here, so no
		// other branch of this if/else chain runs for it.
		if(squareColor != 5 && type != 4 && type != 5) {		//not a activation node nor a model
			
			GameObject newSquare_instance = (GameObject) Instantiate(prefabNode, new Vector3(x, y, 0.0f), Quaternion.identity);
			
			// The graphics child is flipped 180 degrees around Y and Z, then its local scale is
			// reset to 1 after parenting so the node's transform sets its size.
			GameObject newGraphics_instance = (GameObject) Instantiate(nodeGraphics, newSquare_instance.transform.position, Quaternion.Euler(0, 180, 180));
			newGraphics_instance.transform.parent = newSquare_instance.transform;
			newGraphics_instance.name = "graphics";
			newGraphics_instance.transform.localScale = new Vector3(1, 1, 1);
			
			newSquare_instance.tag = "colourNode";
			
			newSquare_instance.AddComponent("NodeScript");		//pass type, colour, etc. for the node
			newSquare_instance.GetComponent<NodeScript>().type = type;
			newSquare_instance.GetComponent<NodeScript>().color = squareColor;
			newSquare_instance.GetComponent<NodeScript>().groupNumber = groupNumber;
			
			// Only colours 1 to 4 pick a texture; any other value keeps the prefab's own material
			// texture.
			if(squareColor == 1) {	//blue colour
				newGraphics_instance.renderer.material.mainTexture = blueNodeTexture;
			} else if(squareColor == 3) {	//red colour
				newGraphics_instance.renderer.material.mainTexture = RedNodeTexture;
			} else if(squareColor == 2) {	//green colour
				newGraphics_instance.renderer.material.mainTexture = greenNodeTexture;
			} else if(squareColor == 4) {	//yellow colour
				newGraphics_instance.renderer.material.mainTexture = yellowNodeTexture;
			}
			
			// Any character other than R, D, L or U leaves the identity rotation from Instantiate;
			// for example 'D' turns the node 270 degrees about Z so it faces down.
			if(rotation == 'R') {	//build rotation - R for right (default)
				newSquare_instance.transform.rotation = Quaternion.identity;
			} else if(rotation == 'D') {	//D for down
				newSquare_instance.transform.rotation = Quaternion.Euler(0, 0, 270);
			} else if(rotation == 'L') {	//L for left
				newSquare_instance.transform.rotation = Quaternion.Euler(0, 0, 180);
			} else if(rotation == 'U') {	//U for up
				newSquare_instance.transform.rotation = Quaternion.Euler(0, 0, 90);
			}
			
			GridArray[x, y] = newSquare_instance;
			
			objectName = "x: " + x.ToString() + " y: " + y.ToString();
			newSquare_instance.name = objectName;
			
			nodeList.Add(newSquare_instance);								//add new object to the list
			
		} else if(squareColor != 5 && type == 4 || type == 5) {			//activation node or model - no node
			
			GameObject modelGO = null;
			int requiredConnectionsForModel = 0;
			
			// The connection count is stored in ConnectionObjectScript.type, and
			// GameManager.Setup2 compares it with NodeScript.type, so a fuse (3) pairs with nodes
			// of type 3 and a lamp (2) with nodes of type 2.
			if(type == 4) {		//fuse
				modelGO = fusePrefab;
				requiredConnectionsForModel = 3;
			} else if(type == 5) {		//lamp
				modelGO = lampPrefab;
				requiredConnectionsForModel = 2;
			}
			
			GameObject newModel_instance = null;
			if(type == 4) {
				// Fuses spawn at z -0.16, slightly in front of the grid plane, while lamps sit at
				// z 0.
				newModel_instance = (GameObject) Instantiate(modelGO, new Vector3(x, y, -0.16f), Quaternion.Euler(0, 180, 0));
			} else if(type == 5) {
				newModel_instance = (GameObject) Instantiate(modelGO, new Vector3(x, y, 0.0f), Quaternion.Euler(0, 180, 0));
			}
			
			newModel_instance.tag = "activationNode";
			newModel_instance.AddComponent("ConnectionObjectScript");
			newModel_instance.GetComponent<ConnectionObjectScript>().type = requiredConnectionsForModel;
			newModel_instance.GetComponent<ConnectionObjectScript>().color = squareColor;
			newModel_instance.GetComponent<ConnectionObjectScript>().groupNumber = groupNumber;
			newModel_instance.AddComponent<AudioSource>();

			objectName = "x: " + x.ToString() + " y: " + y.ToString();
			newModel_instance.name = objectName;
			
			GridArray[x, y] = newModel_instance;
			activationObjectList.Add(newModel_instance);								//add new object to the list
			
			if(type == 4) {		//fuses
				if(squareColor == 1) {	//blue
					newModel_instance.transform.renderer.material.mainTexture = blueFuseTexture;
				}
				if(squareColor == 3) {	//red
					newModel_instance.transform.renderer.material.mainTexture = redFuseTexture;
				}
				if(squareColor == 2) {	//green
					newModel_instance.transform.renderer.material.mainTexture = greenFuseTexture;
				}
				if(squareColor == 4) {	//yellow
					newModel_instance.transform.renderer.material.mainTexture = yellowFuseTexture;
				}
			}
			
			if(type == 5) {	//lamp
				if(squareColor == 1) {	//blue
					newModel_instance.transform.renderer.material.mainTexture = blueLampTexture;
				}	else if(squareColor == 3) {	//red
					newModel_instance.transform.renderer.material.mainTexture = redLampTexture;
				} else if(squareColor == 2) {	//green
					newModel_instance.transform.renderer.material.mainTexture = greenLampTexture;
				} else if(squareColor == 4) {	//yellow
					newModel_instance.transform.renderer.material.mainTexture = yellowLampTexture;
				}
			}
			
			//set the particle effects for lamps
			if(type == 5) {	//lamp
				// Each activation object keeps its own particle prefab, lamps and fuses using
				// different effects.
				newModel_instance.GetComponent<ConnectionObjectScript>().prefabParticleEffect = particleEffectActivation;
			}
			//set the particle effects for fuses
			if(type == 4) {	//fuse
				newModel_instance.GetComponent<ConnectionObjectScript>().prefabParticleEffect = particleEffectActivationFuse;
			}
			
			//rotate blocks accordingly
			if(rotation == 'H') {	//horizontal lamps
				newModel_instance.transform.rotation = Quaternion.Euler(0, 180, 0);
			} else if(rotation == 'V') {	//vertical lamps
				newModel_instance.transform.rotation = Quaternion.Euler(0, 180, 90);
			}
			
		} else if(squareColor == 5 && type == 6) {	//empty node from readTextFile - backdrop	
			
			// The backdrop cell carries no NodeScript and joins neither list, so it takes no part
			// in linking or in the win check.
			GameObject newEmptyCellGO_instance = (GameObject) Instantiate(emptyCellPrefab, new Vector3(x, y, 0.0f), Quaternion.Euler(0, 180, 180));
			GameObject newEmptyCellGraphics_instance = (GameObject) Instantiate(emptyCellGraphics, newEmptyCellGO_instance.transform.position, Quaternion.Euler(0, 0, 0));
			newEmptyCellGraphics_instance.transform.parent = newEmptyCellGO_instance.transform;
			newEmptyCellGraphics_instance.name = "graphics";
			// The graphics child is scaled to 0.0848 so that it fits one grid unit.
			newEmptyCellGraphics_instance.transform.localScale = new Vector3(0.0848f, 0.0848f, 0.0848f);
			
			objectName = "x: " + x.ToString() + " y: " + y.ToString();
			newEmptyCellGO_instance.transform.tag = "emptyNode";
			
			newEmptyCellGO_instance.name = objectName;
			
			GridArray[x, y] = newEmptyCellGO_instance;
			
		} else if(squareColor == 5 && type == 9) {	//TUTORIAL BLOCK
			
			// Tutorial blocks get the emptyNode tag first, but that tag is replaced by cantClick
			// below, so cantClick is the one they keep.
			GameObject newEmptyCellGO_instance = (GameObject) Instantiate(tutorialBlockPrefab, new Vector3(x, y, 0.0f), Quaternion.Euler(0, 180, 180));
			newEmptyCellGO_instance.transform.localScale = new Vector3(0.085f, 0.085f, 0.085f);
			
			objectName = "x: " + x.ToString() + " y: " + y.ToString();
			newEmptyCellGO_instance.transform.tag = "emptyNode";
			
			newEmptyCellGO_instance.name = objectName;
			
			GridArray[x, y] = newEmptyCellGO_instance;
			newEmptyCellGO_instance.transform.tag = "cantClick";			
		}
		
		// This is a separate if, not part of the chain above, so it is tested on every call
		// whatever branch already ran.
		if(type == 7) {	//empty non draggable cell
			
			GameObject newEmptyCellGO_instance = (GameObject) Instantiate(emptyCellPrefab, new Vector3(x, y, 0.0f), Quaternion.identity);
			
			objectName = "x: " + x.ToString() + " y: " + y.ToString();
			newEmptyCellGO_instance.transform.tag = "cantClick";
			
			newEmptyCellGO_instance.name = objectName;
			
			GridArray[x, y] = newEmptyCellGO_instance;
		}
		
		if(type == 8) {	//CPU model
			
			// The CPU model is turned -90 about Z and scaled down to fit its cell, and is tagged
			// cantClick like the other fixed cells.
			GameObject newCPUmodelGO_instance = (GameObject) Instantiate(cpuModel, new Vector3(x, y, 0.0f), Quaternion.Euler(0, 180, -90));
			newCPUmodelGO_instance.transform.localScale = new Vector3(0.1847609f, 0.1847609f, 0.1847609f);
			
			objectName = "x: " + x.ToString() + " y: " + y.ToString();
			newCPUmodelGO_instance.transform.tag = "cantClick";
			
			newCPUmodelGO_instance.name = objectName;
			
			GridArray[x, y] = newCPUmodelGO_instance;
		}
		
	}
	
	/// <summary>
	/// GameManager.Setup calls this before ReadTextFile.Load, so the array exists before any cell
	/// is written; calling it again replaces the array but leaves the objects already created in
	/// the scene.
	/// </summary>
	public void createGrid(){
		GridArray = new GameObject[gridLengthX, gridLengthY];	//create an x by y array for the grid cells
	}
}
