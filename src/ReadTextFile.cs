using UnityEngine;

/// <summary>
/// Reads the current level's text file from Resources into the grid. Line i is row y = i; a cell is
/// four characters (colour, type, group, rotation) and cells are separated by one space.
/// </summary>
public class ReadTextFile : MonoBehaviour {
	
	public bool Load() {
		CreateGridScript createGridScript = GetComponent<CreateGridScript>();
		string levelName = LevelContainerScript.levelList[LevelContainerScript.currentLevel].GetComponent<LevelScript>().levelName;
		TextAsset levelFile = Resources.Load<TextAsset>(levelName);
		
		if(levelFile == null) {
			Debug.LogWarning("level file " + levelName + " is missing");
			return false;
		}
		
		string[] lines = levelFile.text.Replace("\r", "").Split('\n');
		for(int y = 0; y < createGridScript.gridLengthY; y++) {
			string[] cells = y < lines.Length ? lines[y].Split(' ') : new string[0];
			for(int x = 0; x < createGridScript.gridLengthX; x++) {
				if(x >= cells.Length || cells[x].Length != 4 || !char.IsDigit(cells[x][0]) || !char.IsDigit(cells[x][1]) || !char.IsDigit(cells[x][2])) {
					Debug.LogWarning("level file " + levelName + " can't be read at x: " + x + " y: " + y);
					return false;
				}
				createGridScript.createSquare(x, y, cells[x][0] - '0', cells[x][1] - '0', cells[x][2] - '0', cells[x][3]);
			}
		}
		return true;
	}
}
