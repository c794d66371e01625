using UnityEngine;

/// <summary>
/// A draggable node: CreateGridScript sets its type, colour and group, GridScript wires it to another
/// node and GameManager links it to its lamp or fuse.
/// </summary>
public class NodeScript : MonoBehaviour {
	public int type;
	public int color;
	public int groupNumber;
	public bool connected;
	public GameObject connectedToGameObject;	//the node at the other end of its wire
	public GameObject connectorGameObject;		//the lamp or fuse it belongs to
}
