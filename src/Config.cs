/*
 * Holds game-wide constants plus screen-dependent values that Setup computes. Setup must run
 * before the layer masks, touch zones or data folders are used.
 */
using System.IO;
using UnityEngine;

public static class Config
{
    // Server connections
    public const string DATAFILES_URL = "http://stats.gamestudio.example/wardogs/prefs.php";
    public const string SCORES_URL = "http://stats.gamestudio.example/wardogs/scores.php";
    public const string KEY_LAST_DATAFILE_UPDATE = "RNWD_LastDatafileUpdate";

    public static readonly string DATAPACK_VERSION = "20150921225059";

    /// <summary>
    /// Root of the local game data; the datafiles and profile picture folders are built under it.
    /// </summary>
    public static readonly string PATH_PERSISTENT_DATA = Application.persistentDataPath + "/gameData/";
    public static readonly string PATH_DATAFILES = PATH_PERSISTENT_DATA + "datafiles/";
    public static readonly string PATH_PROFILE_PICS = PATH_PERSISTENT_DATA + "profilePics/";

	/// <summary>
	/// Layer bitmasks from LayerMask.GetMask, not layer indices. They stay zero until Setup runs.
	/// </summary>
	public static int ENEMY_LAYER;
	public static int PLAYER_LAYER;

	// Values
	// ---------------
	public const float MIN_LOAD_TIME = 5f;
	public const float MIN_DISTANCE_TO_TURN = 7f;
	public const float MIN_DISTANCE_TO_HIT = 2f;
	public const float HIT_AREA = 2.5f;
	public const float SUPER_HIT_TIME = 1.5f;
	public const float MIN_SWAP_PERCENT = 3f;
	public const float TOUCH_AREA_PERCENT_X = 30f;
	public const float TOUCH_AREA_PERCENT_Y = 60f;
	public const float PLAYER_LIFE_REGEN = 1f;
	public const float PLAYER_BLOCK_REGEN = 5f;
	public const int PLAYER_MAX_LEVEL = 30;
	public const int ENEMY_MAX_LEVEL = 40;
    public const int EXTRA_ENEMY_LIFEBAR_SIZE = 90;
	public const float MIN_SHOP_INTERVAL = 0.3f;

	public static float TOUCH_START_X;
	public static float TOUCH_START_Y;
	public static float MIN_SWAP_DISTANCE;
	
	public static Color BUILDING_ALPHA_ON;
	public static Color BUILDING_ALPHA_OFF;

	public static float MAX_VELOCITY = 10f;
	
	public static readonly int FIRST_LEVEL = 11;

    /// <summary>
    /// Gets the game setup.
    /// </summary>
    public static void Setup()
    {
		ENEMY_LAYER = LayerMask.GetMask("Enemy");
		PLAYER_LAYER = LayerMask.GetMask("Player");
		
		// The touch zone starts TOUCH_AREA_PERCENT_X percent from the right edge: a 1000 px wide
		// screen gives 1000 - 10 * 30 = 700.
		TOUCH_START_X = Screen.width - (Screen.width/100f) * TOUCH_AREA_PERCENT_X;
		// 60 percent of the screen height: a 500 px tall screen gives 300.
		TOUCH_START_Y = ((Screen.height)/100f) * TOUCH_AREA_PERCENT_Y;
		
		// The swipe threshold is 3 percent of the average screen side: for 1000 x 500 it is 750 /
		// 100 * 3 = 22.5 px.
		MIN_SWAP_DISTANCE = ((Screen.width + Screen.height) / 2f) /100f*MIN_SWAP_PERCENT;
		
		BUILDING_ALPHA_ON = new Color(1, 1, 1, 0.2f);
		BUILDING_ALPHA_OFF = new Color(0.6f, 0.6f, 0.6f, 0.3f);

        // Only the root and datafiles folders are created here; ScoreCell creates the profile
        // picture folder when it downloads a picture.
        if (!Directory.Exists(PATH_PERSISTENT_DATA))
        {
            Directory.CreateDirectory(PATH_PERSISTENT_DATA);
        }

        if (!Directory.Exists(PATH_DATAFILES))
        {
            Directory.CreateDirectory(PATH_DATAFILES);
        }
    }
}
