using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pole connector that rechecks its links every frame, keeps one looping particle while wired, and
/// removes it when a link drops.
/// </summary>
public class ConnectionObjectScript : MonoBehaviour {
	// Class variables
	public int type;	 					//1=receiver 2=yeller high 3=yeller low
	public int color;						//1=blue 2=green 3=red 4=yellow, as GameManager.colors
	public int groupNumber;					//Group number needs to be the same only for receiver and one side of purple
	public GameObject otherConnectorObject;	//the object to which it is connected
	public bool firstConnection;			//bool variable to check first connection of color
	public bool secondConnection;			//bool varialbe to check second connection of color
	public bool connected;					//bool variable to check if connector is connected to another pole
	public bool correctlyWired;				//bool variable for checking if all poles are wired together
	private bool firstConnectionFound;
	private bool secondConnectionFound;

	//particlerelated

	public GameObject prefabParticleEffect; //Particlesystem when correctly connected
	public GameObject ContineousParticle;	//the particleobject when contineoulsy instantiated
	private bool activateParticle; //for checking if particle is needed
	public AudioClip activateSound;		//Activatesound when mousedown on power poles

	//color particles

	public Color redParticleColor;
	public Color blueParticleColor;
	public Color greenParticleColor;
	public Color yellowParticleColor;
	private bool adjustedParticle;			//bool variable for checking if particle has been adjusted
	
	//A list that contains the GameObject that this GameObject will literally be connected to.
	public List<NodeScript> connectLists = new List<NodeScript>();

	void Start () 
	{
//Initializing

		redParticleColor = Color.red;
		blueParticleColor = Color.white;
		greenParticleColor = Color.green;
		yellowParticleColor = Color.yellow;
		correctlyWired = false;	//Not wired in the start
		firstConnection = false;	//No first connection set in the start
		secondConnection = false;	//  No second connection set in the start
		firstConnectionFound = false;		//for searching first connection
		secondConnectionFound = false;				//for searching second connection
		
		GetComponent<AudioSource>().clip = activateSound;	//setting activate sound
	}
	
	/// <summary>
	/// Colours are set on prefabParticleEffect before Instantiate, so the new instance inherits
	/// them. Colour 5 and other values leave the current colour unchanged.
	/// </summary>
	void adjustParticleColor()
	{
		//adjust particle color based in current color
		if(!adjustedParticle && type == 2)
		{

			if(color == 1)
			{
				prefabParticleEffect.GetComponent<ParticleSystem>().startColor = blueParticleColor;
			
			}
			else if(color == 3)
			{
				prefabParticleEffect.GetComponent<ParticleSystem>().startColor = redParticleColor;
			}
			else if(color == 4)
			{
				prefabParticleEffect.GetComponent<ParticleSystem>().startColor = yellowParticleColor;
			}
			else if(color == 2)
			{
				prefabParticleEffect.GetComponent<ParticleSystem>().startColor = greenParticleColor;
			
			}
			adjustedParticle = true;
			
		}else{
		
			if(color == 1)
			{
				//adjust particle color for each particle
				foreach(Transform particle in prefabParticleEffect.transform)
				{
					particle.GetComponent<ParticleSystem>().startColor = blueParticleColor;
				}
				
			}
			else if(color == 3)
			{
				//adjust particle color for each particle
				foreach(Transform particle in prefabParticleEffect.transform)
				{
					particle.GetComponent<ParticleSystem>().startColor = redParticleColor;

				}
			}
			else if(color == 4)
			{
				//adjust particle color for each particle
				foreach(Transform particle in prefabParticleEffect.transform)
				{
					particle.GetComponent<ParticleSystem>().startColor = yellowParticleColor;
				}
			}
			else if(color == 2)
			{

				//adjust particle color for each particle
				foreach(Transform particle in prefabParticleEffect.transform)
				{
					particle.GetComponent<ParticleSystem>().startColor = greenParticleColor;
				}
			}
			adjustedParticle = true;
		}
	}
	void Update()
	{
		// Runs first so checkIfParticle sees this frame's link flags.
		checkIfConnected ();	//check if connected
		checkIfParticle();		//check if particle should be instantiated
	}	
	
	void checkIfParticle()
	{
		// The !ContineousParticle check keeps to one instance; a destroyed Unity object also tests
		// as missing, so the particle can be made again.
		if(firstConnection && secondConnection && connected && correctlyWired && otherConnectorObject &&
		   otherConnectorObject.GetComponent<ConnectionObjectScript>().connected && !ContineousParticle)
		{
			makeParticle();
		}
	}
	

	//Method used for checking if object is connected to anything at all
	//first connection and second connection, to check if we have with types 123, 132 or something else.

	public void checkIfConnected()
	{
		// This may clear the flags first; the loops below only ever set them back to true.
		checkFirstAndSecondConnection();//check if it has first and or second connection

	if(type == 3){//check first and second connection with type 3
		for(int i = 0; i < connectLists.Count; i++){
			//Check every node if it has first connection
				if(connectLists[i].connectedToGameObject != null){
					if(connectLists[i].connectedToGameObject.GetComponent<NodeScript>().type == 1){
						firstConnection = true;
					}
					//Check every node if it has second connection
				
					if(connectLists[i].connectedToGameObject.GetComponent<NodeScript>().type == 2){
						secondConnection = true;
					}
				}
			}
		}
	else if(type == 2){
			//Check with type 2
		for(int i = 0; i < connectLists.Count; i++){
				
				//again check if it has first connection
				if(connectLists[i].connectedToGameObject != null){
					if(connectLists[i].connectedToGameObject.GetComponent<NodeScript>().type == 1){
						firstConnection = true;
					}
					//again check if it has second connection
					if(connectLists[i].connectedToGameObject.GetComponent<NodeScript>().type == 3){
					
						secondConnection = true;
					}
				}
			}
		}

		// The correctlyWired guard lets this block run only once per wiring until a disconnection
		// resets it. If the partner pole is not yet connected, the next frame retries.
		if(firstConnection == true && secondConnection == true && correctlyWired == false)
		{

			//set  connected true
				connected = true;

            for(int i = 0; i < connectLists.Count; i++){
				// This needs the partner pole's own connected flag, so whichever pole sees its
				// partner already connected sets correctlyWired.
				if(connectLists[i].connectedToGameObject != null && connectLists[i].connectedToGameObject.GetComponent<NodeScript>().connectorGameObject != null
				   && connectLists[i].connectedToGameObject.GetComponent<NodeScript>().connectorGameObject.GetComponent<ConnectionObjectScript>().connected
				   &&connected == true){
									
								correctlyWired =true;	//set correctlywired tro true
							
							otherConnectorObject = connectLists[i].connectedToGameObject.GetComponent<NodeScript>().connectorGameObject;
							//make a particle effect when connected
							makeParticle();
							break;	//one particle, even with several partners connected
						}
					
					}
				}
	
				checkForDisconnection();	//Check  if object is disconnected
		}

	void makeParticle()
	{
		adjustParticleColor();//set particle color
		//instantiate a effect on object with correct colour
		ContineousParticle = (GameObject)Instantiate(prefabParticleEffect, 
	                  new Vector3(this.transform.position.x ,this.transform.position.y,-.7f),Quaternion.identity);
		// Type 2 loops the root system; other types loop each child, matching how
		// adjustParticleColor colours them.
		if(type == 2){
			ContineousParticle.GetComponent<ParticleSystem>().loop = true;
		}else{
			foreach(Transform particle in ContineousParticle.transform)
			{
				particle.GetComponent<ParticleSystem>().loop = true;
			}
				// A pole turned 180° about y gets its particle turned to 270° about z.
				if(this.transform.rotation == Quaternion.Euler(0f,180f,0f)){
					ContineousParticle.transform.rotation = Quaternion.Euler(0f,0f,270f);
				}
		}
	}

	void checkFirstAndSecondConnection()
	{//foreach nodescript from connected to go find first connection
		// A match breaks out with true and a disconnected node sets false. With an empty list, or
		// all nodes connected but none matching, firstConnectionFound keeps last frame's value.
		foreach(NodeScript node in connectLists)
		{
			if(node.connected)
			{
				if(node.connectedToGameObject.GetComponent<NodeScript>().type == 1)
				{
					firstConnectionFound = true;
					break;
				}
			}
			else
			{
				firstConnectionFound = false;
			}
		}
		
		// A second link is a type 3 node for a type 2 pole, or a type 2 node for a type 3 pole.
		foreach(NodeScript node in connectLists)
		{
			if(node.connected)
			{
				if((this.type == 2 && node.connectedToGameObject.GetComponent<NodeScript>().type == 3) || (this.type == 3 && node.connectedToGameObject.GetComponent<NodeScript>().type == 2))
				{
					//find second node
					secondConnectionFound = true;
					break;
				}
			}
			else
			{
				secondConnectionFound = false;
			}
		}
		
		// Clearing correctlyWired here lets checkForDisconnection remove the particle in the same
		// frame.
		if(firstConnectionFound == false)
		{
			//ifwe dont find result reset variables
			firstConnection = false;
			correctlyWired = false;
			connected = false;
		}
		if(secondConnectionFound == false)
		{
			//ifwe dont find result reset variables
			secondConnection = false;
			correctlyWired = false;
			connected = false;
		}					
	}//end firstandsecondconnection

	void checkForDisconnection()
	{
		//check if othe connector is connected
		if(otherConnectorObject != null && !otherConnectorObject.GetComponent<ConnectionObjectScript>().connected)
				{
				//Destroy particle if not connected
					Destroy(ContineousParticle);
					adjustedParticle = false;	//adjust color again
				}
	
	
					// Nulling the field after Destroy lets checkIfParticle make a fresh particle
					// once wiring is restored.
					if(!correctlyWired && ContineousParticle != null)
					{//destroy particle if correctlywired false
						Destroy(ContineousParticle);
						ContineousParticle = null;
						adjustedParticle = false;
					}

					if((correctlyWired == true && secondConnection == false) || (correctlyWired == true &&correctlyWired == false)){//if any of the connections fall, destroy partiuclse
						Destroy(ContineousParticle);

						adjustedParticle = false;
						ContineousParticle = null;
						correctlyWired = false;
						connected = false;
					}
	}
}
