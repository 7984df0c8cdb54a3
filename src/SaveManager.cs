using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class SaveManager : ScriptableObject
{
    public delegate void SaveCloudDelegate();
	private static SaveManager instance = null;
    private static string workingFolder = "";
    private UserData userData;
    public bool cryptoOn = true;
   
	public static UserData User{
		get
		{
			if (instance != null)  {
				return instance.userData;
			} else return null;
		}
	}    

    public static SaveManager Instance
    {
        get { return instance; }
    } 

    void OnEnable()
    {
        InitMe();
    }

    protected void OnDestroy()
    {
        if (instance == this) instance = null;
    }

	public static string DataPath
	{
		get { return workingFolder; }
	}

    // initial loading. isn't dependent on user id 
	private void InitMe()
	{
		// Only the first enabled SaveManager becomes the instance; later ones keep their own
		// UserData but static calls never reach it.
		if (instance != null) return;
		instance = this;

		workingFolder = Application.persistentDataPath;
		// get android path from unity api
		if (Application.platform == RuntimePlatform.Android) {
            using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaObject filesDir = currentActivity.Call<AndroidJavaObject>("getFilesDir"))
            // On Android, overwrites the persistentDataPath value above with the activity's canonical
            // files directory.
            workingFolder = filesDir.Call<string>("getCanonicalPath");
		}

        cryptoOn = true;
        userData = new UserData();
	}
    
   

    // Are we encrypting our save file?
    public static bool CryptoOn
    {
        get
        {
            // Outside a live instance the flag reads false, so callers treat saves as unencrypted
            // until InitMe has run.
            if (instance != null)  {
                return instance.cryptoOn;
            }
            return false;
        }
    }

	// initial loading. isn't dependent on user id 
	public bool LoadInitUserData() {
        return userData.LoadLocal(true);
	}
	
	public static void LoadInitData() {
		if (Instance != null) {
			Instance.LoadInitUserData();	
		}
	}
	
	// loading after cloud login. cloud user id is available.
	public bool LoadCloudUserData() {

		string cloudUserId = ParseManager.UserId;
		// Without a cloud user id nothing is synced and false is returned.
		if (!string.IsNullOrEmpty(cloudUserId)) {
			if (userData.checkUserId(cloudUserId)) {
				userData.SyncCloud();
			} else NewUserLogin(cloudUserId);
			
			return true;
		}
	
		return false;		
	}
	
	public static bool LoadCloudData() {
		if (instance != null) {
			return instance.LoadCloudUserData();	
		}	
		return false;
	}
	
    public bool SaveGameData(bool cloud = false, SaveCloudDelegate saveCallback = null)
    {
        return userData.Save(cloud, saveCallback);
    }

    public static void SaveData(bool cloud = false, SaveCloudDelegate saveCallback = null)
    {
        if (instance != null)
        {
            instance.SaveGameData(cloud, saveCallback);
        }
    }

    public void ClearUserData()
    {
		Debug .Log("ClearUserData");
        userData.Clear(false);
    }

	// new user login
	public bool NewUserLogin(string userId) {

		// An empty stored id means the current data was never tied to an account, so it is adopted
		// by the new id.
		if (string.IsNullOrEmpty(userData.UserId)) {
			// trying to login with guest account after fb account
			userData.UserId = userId;
			userData.SyncCloud();
			return true;	// no data change
		}
		
		if (userData.checkUserId(userId)) {
			// save on cloud
			userData.SyncCloud();
		
			return true;
		}
		
		// compare other slots	
		UserData tempUser = new UserData();
		
		bool exist = false;
		int slot = 1;
		tempUser.Num = slot;
		// Probes slots 1, 2, 3... and stops at the first slot with no save file or at a matching
		// user id.
		while (tempUser.SaveExist() && !exist) {
			if ( tempUser.LoadLocal(false)) {
				if (tempUser.checkUserId(userId)) {
					exist = true;
					break;
				}
			}
			slot = slot+1;
			tempUser.Num = slot;
		}
		
		
		if (exist) { // point to other local slot file
			userData.Num = tempUser.Num;									
		}
		else { // use current slot file
			// With no match, slot is the first free slot, so the current player's data moves
			// there.
			userData.Num = slot;				
			// delete current local data & set new user
			tempUser.Clear(true);	
			tempUser.UserId = userId;
		
		}
		
		userData.Save(false, null);				// last one as an old user	
		
		// Slot 0 always holds the active player; other slots keep earlier players.
		tempUser.Num = 0;						// guest
		tempUser.Save(false, null);						
				
		userData = tempUser;					// new user
		
		// save on cloud
		userData.SyncCloud();	
		
		return true;		
	}


}
