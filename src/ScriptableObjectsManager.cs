/*
 * At startup, creates the SaveManager object and hands the KEY and IV strings to UserData's crypto
 * setup.
 */
using UnityEngine;

public class ScriptableObjectsManager : MonoBehaviour {
	
	public string KEY = "YOUR_CRYPTO_KEY";
	public string IV = "YOUR_CRYPTO_IV";
	
	void Awake()
	{
		// Creating it runs SaveManager.OnEnable, which sets the static Instance.
		ScriptableObject.CreateInstance("SaveManager");
		
		UserData.initializeCrypto (KEY, IV);		
	}
}
