/*
 * Singleton Unity component that starts Play Game Services sign-in when it starts. It also offers
 * one call that opens a leaderboard view and another that submits a score. Both calls pass a fixed
 * leaderboard ID string to the plugin.
 */
using UnityEngine;
namespace Prime31
{    
    public class GCManager : Singleton<GCManager>
    {
        #region Constructor

        protected GCManager ()
        {
		
        }
	
        #endregion
        // Use this for initialization
        void Start ()
        {
            // Unity runs Start once, before the component's first frame, so sign-in begins as soon
            // as the manager becomes active.
            PlayGameServices.authenticate ();
            Debug.Log ("Android: Start authenticating Game Service");
        }

        void OnDisable ()
        {

        }

        // shows UI to allow the user to select a leaderboard and scope
        // Call this method for showing the Global Leaderboard
        public void ShowLeaderBoard ()
        {
            string globalLeaderBoardID = "YOUR_SHOW_LEADERBOARD_ID";
            PlayGameServices.showLeaderboard (globalLeaderBoardID);
        }

        public void ReportScore (long newScore)
        {
            string globalLeaderBoardID = "YOUR_SUBMIT_LEADERBOARD_ID";
            PlayGameServices.submitScore (globalLeaderBoardID, newScore, string.Empty);
        }
    }
}
