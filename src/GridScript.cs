/*
 * Turns pointer drags across a grid of cells into coloured pipe paths that join pairs of colour
 * nodes. Each frame, while the button is held, a raycast finds the touched cell. Depending on that
 * cell and on `startNode`, `endNode`, `selection` and `listContainer`, the code then starts,
 * extends, retracts, takes over or completes a path. `setPipeMesh` sets the mesh, scale, rotation
 * and texture of path cells from the last two movement directions. A finished path is saved as a
 * list in `listContainer`, its two end nodes are linked through `NodeScript`, and tapping any cell
 * of a saved path breaks the link again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Needs a `CreateGridScript` on the same GameObject for the grid, and an AudioSource for the click
/// sounds.
/// </summary>
public class GridScript : MonoBehaviour {
	
	private Ray ray;
	private RaycastHit hit;
	private CreateGridScript m_createGridScript;
	/// <summary>
	/// Grid cells indexed [x, y], taken from `CreateGridScript` in `Start`; every cell must have a
	/// collider for the hit lookup to find it.
	/// </summary>
	public GameObject[,] m_GridArray;
	public int m_gridLengthX;
	public int m_gridLengthY;
	/// <summary>
	/// Direction of the latest step as "x+", "x-", "y+" or "y-", set by `checkAxisMovement` or
	/// `retractAxisMovements`.
	/// </summary>
	private string lastAxisMovement;
	/// <summary>
	/// Direction of the step before, or the text "null" when the path has just started, so that no
	/// bend is drawn for its first segment.
	/// </summary>
	private string previousAxisMovement;
	/// <summary>
	/// Set true when the button is released and false when a press begins while a start node
	/// exists; gates the branches that choose or change the start of a path.
	/// </summary>
	private bool releasedFinger;
	bool gridCreated = false;
	
	/// <summary>
	/// Colour node the current path starts from; null while no path is being drawn.
	/// </summary>
	public GameObject startNode;
	/// <summary>
	/// Set only for the moment a path is completed; `resetNodes` clears it again in the same frame.
	/// </summary>
	GameObject endNode;
	
	public GameObject prefab;
	
	public Mesh pipeMesh;
	public Mesh pipeMesh2;
	public Mesh pipeMesh3;
	public Mesh curvedPipeMesh;
	public Mesh curvedPipeMesh2;
	public Mesh curvedPipeMesh3;
	public Mesh extraLongCurvedPipeMesh;
	public Mesh extraLongPipeMesh;
	/// <summary>
	/// Assigned to cells that are emptied, so they show no pipe.
	/// </summary>
	public Mesh emptyMesh;
	
	public Texture2D redPipeTexture;
	public Texture2D BluePipeTexture;
	public Texture2D greenPipeTexture;
	public Texture2D YellowPipeTexture;
	
	public GameObject clickNodeParticleEffect;
	/// <summary>
	/// One clip is picked at random for each click effect; must not be empty when a click effect
	/// plays.
	/// </summary>
	public List<AudioClip> activationAudioList = new List<AudioClip>();
	
	public GameObject randomSpawnParticle;
	
	// Use this for initialization
	void Start () {
		
		startNode = null;
		endNode = null;
		// The literal text "null" is the marker checked with Contains elsewhere, so this field
		// must never hold a null reference.
		previousAxisMovement = "null";
		
		m_createGridScript = GetComponent<CreateGridScript>();
		// Shares the array built by `CreateGridScript`, so that component must have built its grid
		// before this `Start` runs.
		m_GridArray = m_createGridScript.GridArray;
		
		m_gridLengthX = m_createGridScript.gridLengthX;
		m_gridLengthY = m_createGridScript.gridLengthY;
		
		releasedFinger = true;
		
		// Only a single pointer is read, so mouse and touch behave the same.
		Input.multiTouchEnabled = false;
		
		// Puts the last touched position far off the grid, so no cell counts as a neighbour until
		// a start node sets a real position.
		lastTouchedPosition.x = 9000;
		lastTouchedPosition.y = 9000;
	}
	
	// Update is called once per frame
	void Update () {

		checkClicked();
	}
	
	void checkClicked()
	{
		// This runs before the down check below, so on the first frame of a press
		// `canSelectOtherNode` still holds the value from the last release, and a node can be
		// picked only on that first frame.
		if(Input.GetMouseButton(0))
		{
			checkCollision();
		}
		
		// Releasing re-enables picking a new start node on the next press.
		if(Input.GetMouseButtonUp(0))
		{
			releasedFinger = true;
			
			canSelectOtherNode = true;
		}
		
		// From the second frame of a press on, `canSelectOtherNode` is false, so dragging over
		// other nodes extends the path instead of restarting it.
		if(Input.GetMouseButtonDown(0))
		{
			if(startNode != null)
			{
				releasedFinger = false;
			}
			
			canSelectOtherNode = false;
		}
	}
	
	void checkCollision()
	{
		// The ray length of 10000 units is the reach of the pointer into the scene.
		ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		
		if(Physics.Raycast(ray, out hit, 10000f))
		{
			// Scans every cell to find the one whose collider was hit, so that its grid
			// coordinates x and y are known; cost grows with the grid area on every held frame.
			for(int x = 0; x < m_gridLengthX; x++)
			{
				for(int y = 0; y < m_gridLengthY; y++)
				{
					// Cells tagged with "activationNode" or "cantClick" are ignored completely.
					if(hit.collider == m_GridArray[x,y].collider && !hit.transform.tag.Contains("activationNode") && !hit.transform.tag.Contains("cantClick"))
					{
						// Touching a colour node with no path, or the current start node again,
						// resets the previous direction so that the next segment is drawn
						// straight.
						if(hit.transform.tag.Equals("colourNode") && startNode == null || hit.transform.tag.Equals("colourNode") && startNode == hit.transform.gameObject)
						{
							previousAxisMovement = "null";
						}
						
						// Choosing, switching or taking over a start node happens only while the
						// finger counts as released.
						if(releasedFinger)
						{
							// First tap on a non-empty node makes it the start, records its
							// position and spawns the click effect.
							if(hit.transform.tag != "emptyNode" && startNode == null && canSelectOtherNode)
							{
								startNode = hit.transform.gameObject;
								setLastTouchedPosition(x, y);
								selection.Add(hit.transform.gameObject);
								
								generateClickEffect(x,y);
							}
							else if(hit.transform.tag != "emptyNode" && startNode != null && startNode != hit.transform.gameObject && canSelectOtherNode){
								
								print ("startnode is not null and spawns");
								
								// A new start node that is not part of a saved path drops the
								// current unfinished path before starting over from it.
								if(!checkIfInExistingList(hit.transform.gameObject))
								{
									generateClickEffect(x,y);
									
									removeAllPipesFromSelectionList();
									resetNodes();

									startNode = hit.transform.gameObject;
									
									setLastTouchedPosition(x, y);
									selection.Add(hit.transform.gameObject);
								}
							}
							
							// Tapping a node that already belongs to a saved path breaks that
							// connection, clears its pipes and starts a new path from the node;
							// tapping a node in the current path restarts the path from it.
							if(hit.transform.tag != "emptyNode" && startNode != null)
							{
								if(checkIfInExistingList(hit.transform.gameObject))
								{
									deactivateConnection(getListByGameObject(hit.transform.gameObject));
									removeAllPipesFromSelectionList();
									removeAllPipeMeshesByClick();
									removeListFromContainer(getListByGameObject(hit.transform.gameObject));
									resetNodes();
									startNode = hit.transform.gameObject;
									setLastTouchedPosition(x, y);
									selection.Add(hit.transform.gameObject);
								}
								else if(checkIfInSelectionList(hit.transform.gameObject))
								{
									// Blanks every pipe in the current path, then keeps only the
									// tapped node, which becomes the new start.
									removeAllPipesFromSelectionList();
									removePipesFromList(selection);
									selection.Clear();
									selection.Add(hit.transform.gameObject);
									setLastTouchedPosition(x, y);
									startNode = hit.transform.gameObject;
									print ("in selection list");
								}
							}
							
							// Tapping an empty cell of a saved path, while another path is active,
							// discards the active path and turns the saved path back into the
							// current selection, unlinked. Its first element becomes the start.
							if(hit.transform.tag == "emptyNode" && startNode != null)
							{
								if(checkIfInExistingList(hit.transform.gameObject))
								{
									deactivateConnection(getListByGameObject(hit.transform.gameObject));
									removeAllPipesFromSelectionList();
									resetNodes();
									
									// `resetNodes` above has already cleared the selection and
									// start node, so the saved list replaces them completely.
									selection.AddRange(getListByGameObject(hit.transform.gameObject));
									startNode = selection[0];
									
									removeListFromContainer(getListByGameObject(hit.transform.gameObject));
								}
							}
						}
						
						// Same takeover as above when no path is active; it runs whether or not
						// the finger counts as released.
						if(hit.transform.tag == "emptyNode" && startNode == null)
						{
							if(checkIfInExistingList(hit.transform.gameObject))
							{
								deactivateConnection(getListByGameObject(hit.transform.gameObject));
								selection.AddRange(getListByGameObject(hit.transform.gameObject));
								startNode = selection[0];
								
								removeListFromContainer(getListByGameObject(hit.transform.gameObject));
							}
						}
						
						//retract movement if already in selection list
						
						if(startNode != null && checkIfInSelectionList(hit.transform.gameObject) && selection.Count > 1 && hit.transform != selection[selection.Count-1].transform)
						{
							// Dragging back onto an earlier cell of the path cuts everything after
							// it. The last cell and single-cell paths are left alone.
							checkAxisMovement(x, y);
							retractPath(x, y);
							
							print("retract");
						}					
						
						// `checkValidMovement` also accepts the cell last touched, so holding
						// still over the path end keeps running this block without adding
						// anything.
						if(checkValidMovement(x, y) && startNode != null)
						{
							checkAxisMovement(x, y);

							// An empty cell is added only once and only while no end node is set.
							if(hit.transform.tag == "emptyNode" && !checkIfInSelectionList(hit.transform.gameObject))
							{
								if(endNode == null)
								{
									selection.Add(hit.transform.gameObject);
									setPipeMesh(startNode.GetComponent<NodeScript>().color);
									setLastTouchedPosition(x,y);
									
									// The new cell crossed a saved path. That whole path is
									// blanked, unlinked and dropped, and since this also blanked
									// the cell just added, its pipe is drawn again.
									if(checkIfInExistingList(hit.transform.gameObject) && hit.transform.tag == "emptyNode")
									{
										removeAllPipeMeshesByClick();
										deactivateConnection(getListByGameObject(hit.transform.gameObject));
										removeListFromContainer(getListByGameObject(hit.transform.gameObject));
										setPipeMesh(startNode.GetComponent<NodeScript>().color);
									}
								}
							}
							
							// Name comparison keeps the start node from ending its own path.
							if(startNode != null && hit.transform.tag != "emptyNode" && hit.transform.tag.Contains("Node") && hit.transform.name != startNode.name)
							{
								NodeScript startScript = startNode.GetComponent<NodeScript>();
								NodeScript endScript = hit.transform.GetComponent<NodeScript>();
								
								// A path needs at least one cell besides the start before it can
								// end, so adjacent nodes cannot connect directly.
								if(selection.Count > 1 )
								{
									if(startScript.color == endScript.color)
									{	
										if(checkIfInExistingList(hit.transform.gameObject))
										{
											deactivateConnection(getListByGameObject(hit.transform.gameObject));
											removeAllPipeMeshesByClick();
											removeListFromContainer(getListByGameObject(hit.transform.gameObject));
											
											print ("durr");
										}	
										
										//prevent red to red for example
										
										if(startScript.type != endScript.type)
										{
											// Order matters here: `activateConnection` needs both
											// end nodes and `saveList` reads `selection`, so both
											// must run before `resetNodes` clears them.
											endNode = hit.transform.gameObject;
											
											selection.Add(hit.transform.gameObject);
											setPipeMesh(startNode.GetComponent<NodeScript>().color);
											
											activateConnection(selection);
											
											saveList();
											resetNodes();
											
											generateClickEffect(x,y);
											
											// Leaves only the inner y loop; the outer loop
											// finishes without matching, because each collider
											// belongs to one cell.
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	void generateClickEffect(int x, int y)
	{
		// The particle effect is spawned at the cell position and left in the scene.
		Instantiate(clickNodeParticleEffect, m_GridArray[x,y].transform.position, Quaternion.identity);
		selectRandomAudio();
		audio.Play();
	}
	
	void selectRandomAudio()
	{
		System.Random rnd = new System.Random();
		// Next takes an exclusive upper bound, so any index of the list can be chosen; with an
		// empty list this throws.
		int value = rnd.Next(0, activationAudioList.Count);
		
		audio.clip = activationAudioList[value];
		audio.Play();
	}
						
	void setPipeMesh(int color)
	{
		// Index of the cell before the one just hit, because the hit cell has already been
		// appended to `selection`. For example, with [S, a, b] and b hit, index is 1, which is a.
		int index = indexFromListByGameObject(hit.transform.gameObject, selection) -1;
		
		// A change of axis means the previous cell must become a bend. Straight runs and the first
		// step skip this block and fall to the cases below.
		if(!comparePreviousAndLastAxis() && !previousAxisMovement.Contains("null"))
		{
			if(hit.transform.gameObject.tag.Equals("emptyNode") && hit.transform.gameObject != selection[1])
			{
				// The new cell is drawn straight. The first cell after the start is skipped here
				// because it gets its own mesh later.
				hit.transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = pipeMesh;
			}
			
			// The previous cell is the first pipe after the start node. It takes
			// `curvedPipeMesh3`, mirrored on Y (scale 1, -1, 1) for half of the turn combinations.
			if(index == 1 && hit.transform.tag != "colourNode")
			{
				selection[index].transform.localScale = Vector3.one;
				
				//rotation && mesh
				
				if(lastAxisMovement == "x+" && previousAxisMovement == "y-"){
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
					}
				else if(lastAxisMovement == "x-" && previousAxisMovement == "y-"){
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
					selection[index].transform.localScale = new Vector3(1f, -1f, 1f);
				}
				
				else if(lastAxisMovement == "x-" && previousAxisMovement == "y+"){
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
				}
				
				else if(lastAxisMovement == "x+" && previousAxisMovement == "y+"){
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
					selection[index].transform.localScale = new Vector3(1f, -1f, 1f);
				}
				
				else if(lastAxisMovement == "y+" && previousAxisMovement == "x+")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
				}
				
				else if(lastAxisMovement == "y-" && previousAxisMovement == "x+")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
					selection[index].transform.localScale = new Vector3(1f, -1f, 1f);
				}
				
				else if(lastAxisMovement == "y+" && previousAxisMovement == "x-")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
					selection[index].transform.localScale = new Vector3(1f, -1f, 1f);
				}
				
				else if(lastAxisMovement == "y-" && previousAxisMovement == "x-")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
				}
			}
			else if(index == 1 && hit.transform.tag == "colourNode")
			{
				// Same turn, but the path ends on a node right after its first pipe, so the bend
				// uses the extra long curved mesh; the scale is reset first so that an earlier
				// mirror does not remain.
				selection[index].transform.localScale = Vector3.one;
				
				//rotation && mesh
				
				
				if(lastAxisMovement == "y+" && previousAxisMovement == "x+")
				{
							selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongCurvedPipeMesh;
				}
				if(lastAxisMovement == "y-" && previousAxisMovement == "x+")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongCurvedPipeMesh;
					selection[index].transform.localScale = new Vector3(1f, -1f, 1f);
				}
				
				else if(lastAxisMovement == "y+" && previousAxisMovement == "x-")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongCurvedPipeMesh;
					selection[index].transform.localScale = new Vector3(1f, -1f, 1f);
				}
				
				else if(lastAxisMovement == "y-" && previousAxisMovement == "x-")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongCurvedPipeMesh;
				}
				
				
				else if(lastAxisMovement == "x+" && previousAxisMovement == "y+")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongCurvedPipeMesh;
					selection[index].transform.localScale = new Vector3(1f, -1f, 1f);
				}
				
				else if(lastAxisMovement == "x-" && previousAxisMovement == "y+")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongCurvedPipeMesh;
				}
				
				else if(lastAxisMovement == "x-" && previousAxisMovement == "y-")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongCurvedPipeMesh;
					selection[index].transform.localScale = new Vector3(1f, -1f, 1f);
				}
				
				else if(lastAxisMovement == "x+" && previousAxisMovement == "y-")
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongCurvedPipeMesh;
				}
			}
			else if(selection[index].transform.tag == "emptyNode")
			{
				// An ordinary pipe bend. When the path ends at this step, the bend takes
				// `curvedPipeMesh2` or `curvedPipeMesh3` depending on the turn; otherwise it takes
				// `curvedPipeMesh`.
				if(hit.transform.gameObject == endNode)
				{
					selection[index].transform.localScale = Vector3.one;
					
					//end nodes stuff
					
					if(lastAxisMovement == "x-" && previousAxisMovement == "y+"){
						selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh2;
					}
					else if(lastAxisMovement == "x-" && previousAxisMovement == "y-"){
						selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
					}
					
					else if(lastAxisMovement == "x+" && previousAxisMovement == "y+"){
						selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
					}
					
					else if(lastAxisMovement == "x+" && previousAxisMovement == "y-"){
						selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh2;
					}
					
					else if(lastAxisMovement == "y+" && previousAxisMovement == "x-")
					{
						selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
					}
					
					else if(lastAxisMovement == "y+" && previousAxisMovement == "x+")
					{
						selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh2;
					}
					
					else if(lastAxisMovement == "y-" && previousAxisMovement == "x-")
					{
						selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh2;
					}
					
					else if(lastAxisMovement == "y-" && previousAxisMovement == "x+")
					{
						selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh3;
					}
					
				}
				else{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = curvedPipeMesh;
					selection[index].transform.localScale = Vector3.one;
				}
				
				//set rotation here
				
				if(lastAxisMovement.Equals("x-") && previousAxisMovement.Equals("y+")){
					
					// Rotation about Z is chosen from the turn. For example, moving "y+" after
					// "x-" gives 90 degrees and "y-" after "x-" gives 0.
					selection[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 270));
					}
				else if(lastAxisMovement.Equals("x-") && previousAxisMovement.Equals("y-"))
				{
					selection[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
				}
				
				else if(lastAxisMovement.Equals("x+") && previousAxisMovement.Equals("y-"))
				{
					selection[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
				}
				
				else if(lastAxisMovement.Equals("x+") && previousAxisMovement.Equals("y+"))
				{
					selection[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
				}
				
				else if(lastAxisMovement.Equals("y+") && previousAxisMovement.Equals("x-"))
				{
					selection[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
				}
				
				else if(lastAxisMovement.Equals("y+") && previousAxisMovement.Equals("x+"))
				{
					selection[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
				}
				
				else if(lastAxisMovement.Equals("y-") && previousAxisMovement.Equals("x+"))
				{
					selection[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 270));
				}
				
				else if(lastAxisMovement.Equals("y-") && previousAxisMovement.Equals("x-"))
				{
					selection[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
				}
			}
		}
		else if(selection[1] == hit.transform.gameObject )
		{
			// The first pipe after the start node uses `pipeMesh3`, rotated to face back toward
			// the start. For example, "y+" gives 270 degrees and "x-" gives no rotation.
			hit.transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = pipeMesh3;
			
			if(lastAxisMovement == "y+")
			{
				hit.transform.rotation = Quaternion.Euler(0, 0, 270);
			}
			else if(lastAxisMovement == "x+")
			{
				hit.transform.rotation = Quaternion.Euler(0, 0, 180);
			}
			else if(lastAxisMovement == "x-")
			{
				hit.transform.rotation = Quaternion.identity;
			}
			else if(lastAxisMovement == "y-")
			{
				hit.transform.rotation = Quaternion.Euler(0, 0, 90);
			}
		}
		else if(hit.transform.gameObject == endNode)
		{
			// A straight finish onto the end node. With more than three entries (start, two or
			// more pipes, end) the last pipe uses `pipeMesh3`. With three or fewer, the single
			// pipe between the nodes uses the extra long mesh, flat for x and turned 90 degrees
			// for y.
			if(selection.Count > 3)
			{
				if(lastAxisMovement.Equals("x+")){
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = pipeMesh3;
				}
				else if(lastAxisMovement.Equals("x-"))
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = pipeMesh3;
					selection[index].transform.rotation = Quaternion.Euler(0, 0, 180);
				}
				else if(lastAxisMovement.Equals("y+"))
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = pipeMesh3;
					selection[index].transform.rotation = Quaternion.Euler(0, 0, 90);
				}
				else if(lastAxisMovement.Equals("y-"))
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = pipeMesh3;
					selection[index].transform.rotation = Quaternion.Euler(0, 0, 270);
				}
			}
			else
			{
				if(lastAxisMovement.Contains("x"))
				{
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongPipeMesh;
					selection[index].transform.rotation = Quaternion.identity;
				
					print ("contains x");
				}
				else if(lastAxisMovement.Contains("y"))
				{
					selection[index].transform.rotation = Quaternion.Euler(0, 0, 90);
					
					selection[index].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = extraLongPipeMesh;
				}
			}
		}
		else if(hit.transform.gameObject.tag.Equals("emptyNode"))
		{
			// Any other straight step on an empty cell uses the plain pipe mesh.
			hit.transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = pipeMesh;
		}
		
		
		if(hit.transform.gameObject.tag.Equals("emptyNode"))
		{
			//set texture
			
			if(color == 1)
			{
				// Colour codes come from the start node's `NodeScript`: 1 blue, 2 green, 3 red, 4
				// yellow. Other values leave the texture unchanged.
				hit.transform.FindChild("graphics").renderer.material.mainTexture = BluePipeTexture;
			}
			else if(color == 4)
			{
				hit.transform.FindChild("graphics").renderer.material.mainTexture = YellowPipeTexture;
			}
			else if(color == 3)
			{
				hit.transform.FindChild("graphics").renderer.material.mainTexture = redPipeTexture;
			}
			else if(color == 2)
			{
				hit.transform.FindChild("graphics").renderer.material.mainTexture = greenPipeTexture;
			}
			
			//rotation for pipes with one selection
			
			if(selection[1] != hit.transform.gameObject)
			{
				// Straight pieces other than the first pipe lie flat for x moves and turn 90
				// degrees for y moves.
				if(lastAxisMovement.Equals("x+") || lastAxisMovement.Equals("x-"))
				{
					hit.transform.rotation = Quaternion.identity;
				}
				else
				{
					hit.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
				}
			}
		}
		
		//set old lastaxisMvoement on check for other pipe rotations
		
		previousAxisMovement = lastAxisMovement;
	}
	
	void retractAxisMovements(int x, int y)
	{
		// Finds the cell that comes before the hit cell in the path; -1 here means the hit cell is
		// the start node itself.
		int indexOf = indexFromListByGameObject(hit.transform.gameObject, selection) - 1;
		
		if(!indexOf.Equals(-1))
		{
			// Whichever neighbour is that previous cell gives the direction of the step into the
			// hit cell. For example, a previous cell at x+1 means the path came in moving "x-".
			if(x+1 <= m_gridLengthX -1 && m_GridArray[x+1, y].transform.gameObject == selection[indexOf].transform.gameObject)
			{
				// Setting both directions the same makes `setPipeMesh` treat the cut-back end as a
				// straight piece rather than a bend.
				lastAxisMovement = "x-";
				previousAxisMovement = lastAxisMovement;
			}
			
			if(x-1 > -1 && m_GridArray[x-1, y].transform.gameObject == selection[indexOf].transform.gameObject)
			{
				lastAxisMovement = "x+";
				previousAxisMovement = lastAxisMovement;
			}
			
			if(y-1 > -1 && m_GridArray[x, y-1].transform.gameObject == selection[indexOf].transform.gameObject)
			{
				lastAxisMovement = "y+";
				previousAxisMovement = lastAxisMovement;
			}
			
			if(y+1 <= m_gridLengthY-1 && m_GridArray[x, y+1].transform.gameObject == selection[indexOf].transform.gameObject)
			{
				lastAxisMovement = "y-";
				
				previousAxisMovement = lastAxisMovement;
			}

			// Redraws the new path end while the cut-off cells are still in `selection`.
			setPipeMesh(startNode.GetComponent<NodeScript>().color);
		}
	}
	
	void retractPath(int x, int y)
	{		
		// Everything after the hit cell is removed. For example, with [S, a, b, c] and b hit,
		// index is 3, so c is blanked and removed.
		int index = indexFromListByGameObject(hit.transform.gameObject, selection) +1;
		
		for(int i = index ; i < selection.Count ; i++)
		{	
			if(selection[i].tag.Contains("empty"))
			{
				selection[i].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = emptyMesh;
			}
		}
		
		// Runs before the list is shortened, while `selection` still holds the full path.
		retractAxisMovements(x, y);
		
		setLastTouchedPosition(x,y);

		// Once the list is shortened, the hit cell is the last entry and the place where the path
		// continues.
		selection.RemoveRange(index, selection.Count-index);
	}
	
	void checkAxisMovement(int x, int y)
	{
		
		// The x tests come first and do not check y, so the result names the right direction only
		// when the cell is next to the last touched cell; if no test matches, the old direction is
		// kept.
		if(lastTouchedPosition.x+1 == x)
		{
			lastAxisMovement = "x+";
		}
		else if(lastTouchedPosition.x-1 == x)
		{
			lastAxisMovement = "x-";
		}
		else if(lastTouchedPosition.y+1 == y)
		{
			lastAxisMovement = "y+";
		}
		else if(lastTouchedPosition.y-1 == y) 
		{
			lastAxisMovement = "y-";
		}
	}
	
	void reverseCheckAxisMovement(int x, int y)
	{
		// Same tests as `checkAxisMovement` but giving the opposite direction: a step to x+1 gives
		// "x-".
		if(lastTouchedPosition.x+1 == x)
		{
			lastAxisMovement = "x-";
		}
		else if(lastTouchedPosition.x-1 == x)
		{
			lastAxisMovement = "x+";
		}
		else if(lastTouchedPosition.y+1 == y)
		{
			lastAxisMovement = "y-";
		}
		else if(lastTouchedPosition.y-1 == y) 
		{
			
			lastAxisMovement = "y+";
		}
	}
	
	/// <summary>
	/// Grid coordinates of the path end. A Vector2 holds them as floats, and they are compared
	/// exactly with whole numbers.
	/// </summary>
	Vector2 lastTouchedPosition;
	GameObject lastTouchedGameObject;
	
	void setLastTouchedPosition(int x, int y)
	{
		lastTouchedPosition.x = x;
		lastTouchedPosition.y = y;
	}
	
	bool comparePreviousAndLastAxis()
	{
		// "x+" followed by "x-" also counts as the same axis; only a change between x and y
		// returns false.
		if(!previousAxisMovement.Contains("null"))
		{
			if(previousAxisMovement.Contains("x") && lastAxisMovement.Contains("x"))
			{
				return true;
			}
			
			if(previousAxisMovement.Contains("y") && lastAxisMovement.Contains("y"))
			{
				return true;
			}
		}
		
		return false;
	}
	
	void removeAllPipesFromSelectionList()
	{
		// Only the meshes of empty cells change; the nodes keep theirs, and the list keeps its
		// entries.
		for(int i = 0; i < selection.Count ; i++)
		{
			if(selection[i].transform.tag == "emptyNode")
			{
				selection[i].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = emptyMesh;
			}
		}
	}
	
	void removeAllPipeMeshesByClick()
	{
		// Works on the saved path holding the hit cell; if there is none, the empty list returned
		// makes this do nothing.
		List<GameObject> gObjList = getListByGameObject(hit.transform.gameObject);
		
		for(int i = 0; i < gObjList.Count ; i++)
		{
			if(gObjList[i].transform.tag == "emptyNode" && gObjList[i].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh != null)
			{
				gObjList[i].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = emptyMesh;
			}
		}
	}
	
	void removePipesFromList(List<GameObject> list)
	{
		// Blanks the empty cells of the given list without removing them from it.
		for(int i = 0; i < list.Count ; i++)
		{
			if(list[i].transform.gameObject.tag == "emptyNode")
			{
				list[i].transform.FindChild("graphics").gameObject.GetComponent<MeshFilter>().mesh = emptyMesh;
			}
		}
	}
	
	bool removeIndexFromList()
	{
		for(int i = indexFromListByGameObject(hit.transform.gameObject, selection)+1 ; i < selection.Count; i++)
		{
			selection.RemoveAt(i);
			
			if(selection[i] != null)
			{
				return false;
			}
		}
		
		return true;
	}
	
	void removeListFromContainer(List<GameObject> list)
	{
		// List<T> does not override Equals, so only the very same list instance is removed.
		for(int i = 0; i < listContainer.Count ; i++)
		{
			if(listContainer[i].Equals(list))
			{
				listContainer.RemoveAt(i);
			}
		}
	}
	
	int indexFromListByGameObject(GameObject gObject,List<GameObject> list)
	{
		for (int i = 0; i < list.Count ; i++)
		{
			// Matches against the current raycast hit rather than the gObject argument; each
			// caller passes that same hit object.
			if(list[i].Equals(hit.transform.gameObject))
			{
				return i;
			}
		}
		
		return -1;
	}
	
	void resetNodes()
	{
		// Tints every selected object gray, then empties the selection and clears both end nodes,
		// leaving no active path.
		for(int i=0; i < selection.Count ; i++)
		{
			selection[i].renderer.material.color = Color.gray;
		}
		
		selection.Clear();
		
		if(startNode != null)
		{
			startNode = null;
		}
		
		if(endNode != null)
		{
			endNode = null;
		}
	}
	
	void saveList()
	{
		// If the new path shares any object with a saved path, the saved path holding the hit
		// object is combined with the new one and replaces it. If no saved list holds the hit
		// object, the empty list returned means only the selection is stored.
		if(compareLists())
		{
			List<GameObject> tempList = new List<GameObject>();
			tempList.AddRange(getListByGameObject(hit.transform.gameObject));
			tempList.AddRange(selection);
			
			removeListFromContainer(getListByGameObject(hit.transform.gameObject));
			
			listContainer.Add(tempList);
		}else{
			List<GameObject> tempList = new List<GameObject>();
			tempList.AddRange(selection);
			listContainer.Add(tempList);
		}
	}
	
	void activateConnection(List<GameObject> list )
	{
		// Links the two end nodes to each other; both must be set, so this runs only while a path
		// is being completed.
		startNode.GetComponent<NodeScript>().connectedToGameObject = endNode;
		endNode.GetComponent<NodeScript>().connectedToGameObject = startNode;
		
		for(int i = 0 ; i < list.Count; i++)
		{
			if(list[i].tag.Contains("colour"))
			{
				list[i].GetComponent<NodeScript>().connected = true;
			}
		}
	}
	
	void deactivateConnection(List<GameObject> list)
	{
		// Clears the flag and link on every colour node in the list; an empty list changes
		// nothing.
		for(int i = 0 ; i< list.Count ; i++)
		{
			if(list[i].tag.Contains("colour"))
			{
				list[i].GetComponent<NodeScript>().connected = false;
				
				list[i].GetComponent<NodeScript>().connectedToGameObject = null;
			}
		}
	}
	
	bool compareLists()
	{
		// Returns true as soon as any saved object is also in `selection`; it compares every pair.
		foreach(List<GameObject> list in listContainer)
		{
			for(int i = 0; i < list.Count; i++)
			{
				for(int j = 0; j < selection.Count; j++)
				{
					if(list[i] == selection[j])
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	bool checkIfInSelectionList(GameObject gObject)
	{
		for(int i = 0; i < selection.Count ; i++)
		{
			if(selection[i] == gObject)
			{
				return true;
			}
		}
		
		return false;
	}
	
	bool checkIfInExistingList(GameObject gObject)
	{
		// Searches every saved path; an object is counted once even if it is in several.
		foreach(List<GameObject> list in listContainer)
		{
			for(int i = 0; i < list.Count ; i ++)
			{
				if(list[i] == gObject)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	List<GameObject> getListByGameObject(GameObject gObject)
	{
		// Returns the first saved path that contains the object, as the same list instance, so
		// callers can change or remove it.
		foreach(List<GameObject> list in listContainer)
		{
			for(int i = 0; i < list.Count ; i ++)
			{
				if(list[i] == gObject)
				{
					return list;
				}
			}
		}
		
		// Callers rely on getting a new empty list back instead of null, so loops over the result
		// simply do nothing.
		Debug.LogWarning(" GameObject does not exist in list, function will return empty list ");
		
		return new List<GameObject>();
	}
	
	/// <summary>
	/// True between a release and the first frame of the next press; see `checkClicked`.
	/// </summary>
	bool canSelectOtherNode = true;
	
	/// <summary>
	/// The path being drawn, in order: start node first, then the cells dragged over, with the end
	/// node last once reached.
	/// </summary>
	public List<GameObject> selection = new List<GameObject>();
	
	/// <summary>
	/// Saved, completed paths, each a separate list instance of start node, pipes and end node.
	/// </summary>
	public List<List<GameObject>> listContainer = new List<List<GameObject>>();
	
	bool checkValidMovement(int x, int y)
	{
		// Allows the four orthogonal neighbours and the cell itself. For example, from (2,3),
		// (3,3) and (2,3) pass, while the diagonal (3,4) fails.
		if(lastTouchedPosition.x+1 == x && lastTouchedPosition.y == y || lastTouchedPosition.x-1 == x && lastTouchedPosition.y == y || lastTouchedPosition.x == x && lastTouchedPosition.y+1 == y || lastTouchedPosition.x == x && lastTouchedPosition.y-1 == y || lastTouchedPosition.x == x && lastTouchedPosition.y == y)
		{
			return true;
		}
		
		return false;
	}
}
