/*
 * Carries scene-routing state for story playback: NEXT_STORY_SCENE records where to go afterward,
 * stores the scenario's script file name and loads the Story level, and SCENE_CHANGE later loads
 * the recorded scene.
 */
using UnityEngine;
using static cServerConnectManager;

public static class STORY {
    public static string MAIN_GAME = "Maingame";

    public static int debug_no = 0;
    public static string NEXT_SCENE = string.Empty;
    public static string SCRIPT_FILE_NAME = string.Empty;

    public static cReceiveGetStoryInfo READ_DATA;
    
	public static void RESET()
	{
        NEXT_SCENE = string.Empty;
        SCRIPT_FILE_NAME = string.Empty;
	}

    public static void NEXT_STORY_SCENE( string next_scene_name , int story_id )
    {
        NEXT_SCENE = next_scene_name;
        var mst = cSystem.DatabaseMgr.GetScenarios( story_id );
        SCRIPT_FILE_NAME = mst.script_file_name;
        cSystem.SceneCtrl.LoadLevel( "Story" , true );
    }

	public static void SCENE_CHANGE( )
	{
        // Only the main game scene goes through LoadScene with the extra flags; every other target
        // uses LoadLevel.
        if ( NEXT_SCENE == MAIN_GAME )
        {
            cSystem.SceneCtrl.LoadScene( NEXT_SCENE , true , true , false );
        }
        else
        {
            cSystem.SceneCtrl.LoadLevel( NEXT_SCENE , true );
        }
	}

}
