/*
 * Holds per-world tables of level counts, unlock thresholds and maximum scores, and reads saved
 * best scores from PlayerPrefs; both the key and the value pass through Encription. World and
 * level numbers are 1-based and index the tables after subtracting one. Locks are derived from
 * those scores: a level opens when the previous level met its required score, and a world opens
 * when the previous world's level total met its threshold. Paid mode unlocks everything. Level ids
 * are "world-level" strings, and the loader also uses them as scene names.
 */
using UnityEngine;

public class WorldsLevelsController {

	/// <summary>
	/// Each table row stays MaxWorldLevelsCount wide even when WorldsLevelsCount gives a world
	/// fewer levels.
	/// </summary>
	private const int WorldsCount=7;
	private const int MaxWorldLevelsCount=20;
	//Worlds Levels counter
	public static int[] WorldsLevelsCount = new int[WorldsCount]{20,2,2,2,2,2,2}; 

	// World required scores to open next World
	public static int[] WorldsRequiredScores = new int[WorldsCount]{21430,45440,31860,28400,35100,29500,27700}; 

	// Levels required scores to the next one
	public static int[,] WorldsLevelsRequiredScores = new int[WorldsCount,MaxWorldLevelsCount]{
		{200,560,490,460,460,460,560,520,510,460,430,520,720,720,860,560,560,510,890,720},	
		{780,1000,1210,1070,1070,460,460,600,600,1720,1000,800,1000,850,920,1000,800,1000,1720,1500},
		{550,460,650,460,460,460,460,700,460,460,460,460,460,460,600,600,460,460,460,460},
		{310,310,310,460,460,100,600,800,200,200,200,700,700,700,300,460,460,400,600,600},
		{560,460,300,460,460,460,800,400,400,200,200,500,460,460,460,460,460,300,300,300},		
		{600,600,600,400,800,800,800,460,500,700,400,700,700,700,460,460,300,300,300,300},
		{610,610,610,610,610,800,700,900,900,700,900,900,900,900,900,700,1400,700,1500,800}};	
	
	// Maximum scores per level
	public static int[,] WorldsLevelsMaxScores = new int[WorldsCount,MaxWorldLevelsCount]{
		{1620,1560,1520,1890,1190,1520,1390,1260,1320,1300,920,1220,1140,1560,1560,860,860,1530,1030,860},	
		{3410,3000,3030,2670,2670,3000,3000,3000,3000,2960,2550,2550,3000,3000,3000,3000,3000,2750,2960,2960},
		{1820,1820,1800,1800,3500,3500,3000,3500,2500,2500,2260,2260,2500,2000,3000,2500,2500,2500,2500,2500},
		{2000,1500,1500,2680,2000,1600,2000,2000,1800,2000,2000,1500,1500,2000,1200,1500,1500,1100,2000,2000},
		{1500,1400,1200,1800,2000,2300,2500,2200,3000,3300,3000,3500,3800,3000,2800,2500,3000,5000,4000,5000},		
		{1600,1700,1800,1300,2300,2300,2000,2000,1800,2000,1500,2200,2000,2000,1500,2000,1100,1100,1900,1900},
		{1400,1400,1600,1400,1600,1300,1200,1200,1500,1300,1200,1600,1400,1300,1300,1200,2400,1300,2400,1200}};	
	
	/// <summary>
	/// Ids join world and level with this separator, e.g. GetLevelId(3,7) is "3-7"; GetWorldNumber
	/// and GetLevelNumber split on its first occurrence.
	/// </summary>
	public static string Separator="-";
	public static string WorldKey="World";


	public static int GetLevelAchievedScore(int World,int Level)
	{	
		// For a key that is not stored, the default is Encrypt("0"), so an unplayed level goes
		// through the same Decrypt and parse path as a saved score.
		return int.Parse(Encription.Decrypt(PlayerPrefs.GetString(Encription.Encrypt(GetLevelId(World,Level)),Encription.Encrypt("0"))));
	}
	public static float GetLevelAchieveProgress(int World,int Level)
	{

		// Numbers above the table range return 0 progress instead of indexing past the arrays.
		if (World>WorldsCount || Level>MaxWorldLevelsCount)
			return 0;
		
		// Example: world 1 level 1 with a saved score of 810 gives 810/1620 = 0.5; scores above
		// the maximum clamp to 1.
		float value=(float)GetLevelAchievedScore(World,Level)/WorldsLevelsMaxScores[World-1,Level-1];

		return value>=1? 1:value;
	}
	public static int GetLevelRequiredScore(int World,int Level)
	{
		return WorldsLevelsRequiredScores[World-1,Level-1];
	}
	
	public static int GetLevelMaxScore(int World,int Level)
	{
		return WorldsLevelsMaxScores[World-1,Level-1];
	}
	public static bool IsLevelLocked(int World,int Level)
	{
		if (IsPaid.isPaid)
			return false;
		
		if (Level==1)
			return false;
		
		if( World >WorldsCount || Level>MaxWorldLevelsCount)
			return true;

		// Example: world 1 level 2 opens once the saved score for level 1 reaches 200, the entry
		// at [0,0].
		if (GetLevelAchievedScore(World,Level-1)>= WorldsLevelsRequiredScores[World-1,Level-2])
			return false;

		return true;
	}	
	
	public static bool IsLevelAchievedRequiredScore(int World, int Level)
	{
		if (IsPaid.isPaid)
			return true;
		
		if( World >WorldsCount || Level>MaxWorldLevelsCount)
			return false;
		
		// Unlike IsLevelLocked, this compares the level against its own threshold, not the
		// threshold of the previous level.
		if (GetLevelAchievedScore(World,Level)>= WorldsLevelsRequiredScores[World-1,Level-1])
			return true;
		
		return false;
	}
	
	public static int GetWorldNumber(string LevelId)
	{
		return int.Parse(LevelId.Substring(0,LevelId.IndexOf(Separator)));
	}
	public static int GetLevelNumber(string LevelId)
	{
		return int.Parse(LevelId.Substring(LevelId.IndexOf(Separator)+1));
	}
	public static string GetWorldId(int worldId)
	{
		return WorldKey+worldId;
	}
	
	public static string GetLevelId(int world,int level)
	{
		
		return world+Separator+level;
	}
	
	public static bool IsWorldLocked (int World)
	{
		if (IsPaid.isPaid)
			return false;
		
		if(World==1)
			return false;
		
		
		
		// From here World names the previous world, whose level total must reach its
		// WorldsRequiredScores entry; e.g. world 2 needs the 20 levels of world 1 to total 21430.
		World--;
		try
		{
			int TotalScore=0;
			for(int i=1;i<= WorldsLevelsCount[World-1];i++)
			{
				TotalScore+=GetLevelAchievedScore(World,i);
			}
			
			
			if (TotalScore>= WorldsRequiredScores[World-1])
				return false;
			
			return true;
		}
		catch(PlayerPrefsException)
		{
			return true;
		}
	}
	

	/// <summary>
	/// Returns the sum of saved scores over every world's WorldsLevelsCount levels without storing
	/// it; a PlayerPrefsException gives 0.
	/// </summary>
	public static int UpdateTotalScores ()
	{
		int TotalScore=0;
		try
		{
			for(int i=0;i< WorldsLevelsCount.Length ;i++)
			{
				for(int j=1;j<= WorldsLevelsCount[i];j++)
				{
					// This is the same decrypted read as GetLevelAchievedScore, inlined.
					TotalScore+=int.Parse(Encription.Decrypt(PlayerPrefs.GetString(Encription.Encrypt(GetLevelId(i+1,j)),Encription.Encrypt("0"))));
				}
			}
			return TotalScore;
		}
		catch (PlayerPrefsException)
		{
			return 0;
		}
	}

	public static int GetWorldRequiredScores(int WorldNumber)
	{
		return WorldsRequiredScores[WorldNumber-1];
	}
	/// <summary>
	/// This sum has no PlayerPrefsException handling, unlike IsWorldLocked.
	/// </summary>
	public static int GetAchievedWorldScores(int WorldNumber)
	{
		int score=0;
		for(int i=1;i<=WorldsLevelsCount[WorldNumber-1];i++)
		{
			score+=GetLevelAchievedScore(WorldNumber,i);
		}
		return score;
	}
	
	/// <summary>
	/// Empty; the loader calls it every frame, and calls DebugKeysOnGUI from OnGUI.
	/// </summary>
	public static void DebugKeys()
	{

	}
	public static void DebugKeysOnGUI()
	{

	}
}
