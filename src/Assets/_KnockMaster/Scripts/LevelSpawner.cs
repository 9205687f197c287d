/*
 * Loads one numbered level prefab from Resources by cycling the current level through LevelsNo
 * files, then asks GameStatus for the golden puszka.
 */
using UnityEngine;

public class LevelSpawner : MonoBehaviour
{
	public int LevelsNo;
	public string LevelsFolder;
	
	// Use this for initialization
	void Start () 
	{
		int level = GameStatus.Level;
		// With LevelsNo 5, level 7 loads Level3 and level 5 loads Level1; each such wrap past
		// level 0 also raises the coin multiplier by one.
		Object level1 = Resources.Load(LevelsFolder + "/Level" + (level % LevelsNo + 1));
		
		if(level > 0 && level % LevelsNo == 0)
			GameStatus.coinsMultiplier += 1;
		
		if(level1 != null)
		        Instantiate(level1);
		GameStatus.instance.CreateGoldenPuszka();
	}
}
