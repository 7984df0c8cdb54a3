using UnityEngine;

/// <summary>
/// Leaderboard stub: scores are not sent, the UI call does nothing, and IsGCReady is always false.
/// </summary>
public class NativeLeaderboardManager : MonoBehaviour {

    #region Singleton stuff                                         
    private static NativeLeaderboardManager instance = null;             
    public static NativeLeaderboardManager Instance { get { return instance; } }        
    #endregion                                                      
    
    void OnEnable() {
        InitMe();
    }
    
    protected void OnDestroy() {
        if (instance == this) instance = null;
    }

    /// <summary>
    /// The first enabled instance wins and later ones are not registered; OnDestroy on that instance
    /// clears the shared reference.
    /// </summary>
    void InitMe() {
        if (instance != null) {     
            return;
        }       
        instance = this;
    }

    // Use this for initialization
    void Start () {

    }
    
    // Update is called once per frame
    void Update () {

    }
    
    private string[] gcLeaderboardIDs = new string[]{
        "roundbest",
        "roundmovebest",
        "zenbest",
        "totalbest",
        "level",
    };
    
    public void SubmitScore(long score, TLeaderboard leaderboardID) {
        // Maps the enum to an index into gcLeaderboardIDs; unlisted values fall to 0. The index is
        // not used yet.
        int id = 0;
        if (leaderboardID == TLeaderboard.Moves) {
            id = 1;
        } else if (leaderboardID == TLeaderboard.Zen) {
            id = 2;
        } else if (leaderboardID == TLeaderboard.Total) {
            id = 3;
        } else if (leaderboardID == TLeaderboard.Level) {
            id = 4;
        }
    }
    
    public void ShowUILeaderboard() {
    }
    
    public bool IsGCReady { get {
        return false;
    }}
} // class NativeLeaderboardManager
