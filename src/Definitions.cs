using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public static class Definitions
{	public static int MAXITEMLEVEL = 1;
	public static int ITEMFLYDEPTH=-100;
	public static int ITEMDISABLEDEPTH=10;
	public static int ITEMDEPTH=Definitions.ITEMDISABLEDEPTH-7;
	public static int CHAINFADEDEPTH=Definitions.ITEMDISABLEDEPTH-3;
	public static Dictionary<ItemType,string> itemsType = new Dictionary<ItemType, string>();

	public static Dictionary<ThemesType,string> themesProtIds = new Dictionary<ThemesType, string>();

	public static int CHAINMINITEMS = 1;
	public const string FNTNOTOSANSCJKSCREGULAR = "fntNotoSansCJKSCRegular";
	public static Color COLORYELLOW = new Color(1.0f,220/255.0f,100/255.0f);
	public static Color COLORBLUE = new Color(40/255.0f,110/255.0f,135/255.0f);
	public static Color COLORTEXT = Color.black;
	public static Color COLORDARKTEXT = Color.white;
	public static void Initialize() {
		Definitions.itemsType.Add(ItemType.Yellow,"item1");
		Definitions.itemsType.Add(ItemType.Magenta,"item2");
		Definitions.itemsType.Add(ItemType.Green,"item3");
		Definitions.itemsType.Add(ItemType.Red,"item4");
		Definitions.itemsType.Add(ItemType.Blue,"item5");

		Definitions.themesProtIds.Add(ThemesType.Classic,"_prot");
		Definitions.themesProtIds.Add(ThemesType.Icons,"blind_prot");
		Definitions.themesProtIds.Add(ThemesType.Bubbles,"bubbles_prot");
		Definitions.themesProtIds.Add(ThemesType.Balls,"balls_prot");
	}

	public static string getItemID(ItemType itemType){
		if(Definitions.itemsType.ContainsKey(itemType))
			return Definitions.itemsType[itemType];
		return string.Empty;
	}

	public static string getPrototypeID(ItemType itemType,int level, ThemesType themeId=ThemesType.Classic){
		string pID=string.Empty;
		string itemID=Definitions.getItemID(itemType);
		if(itemID!=string.Empty){
			pID=itemID+level+Definitions.themesProtIds[themeId];
		}
		return pID;
	}
	
	public static bool saveTextFile (string fileName, string fileContents, bool encrypt=false) {			
		bool saved=true;
		string datapath = Path.Combine(Application.persistentDataPath,fileName+".txt");
		
		try{
			using (StreamWriter streamwriter = File.CreateText (datapath)) {
				string saveContent=fileContents;
				if(encrypt){
					saveContent=UserData.encrypt(fileContents);
				}
				streamwriter.WriteLine (saveContent);
				streamwriter.Close ();
			}
			
		}catch(Exception e){
			Dictionary<string, string> param = new Dictionary<string, string>();
			param["Exception"]=e.ToString();
			Debug.LogError("saveTextFile: "+param["Exception"]);
			
			
			saved= false;
		}

		System.GC.Collect ();
		return saved;
	}	
	public static string loadTextFile (string fileName,string assetName) {
		string textFileContent=string.Empty;
		string datapath = Path.Combine(Application.dataPath,fileName+".txt");
		bool isAndroid=false;
		#if UNITY_ANDROID
		isAndroid=true;
		#endif	
		if (!isAndroid && File.Exists (datapath)) {
			StreamReader textreader = new StreamReader(datapath);			
			textFileContent=textreader.ReadToEnd();        
			textreader.Close();
		} else {
			TextAsset textAsset = Resources.Load(assetName, typeof(TextAsset)) as TextAsset;
			if (textAsset == null){
				Debug.LogError("Could not find file in Resources");
			}else{
				textFileContent=textAsset.text;
				textAsset=null;
			}
		}
		return textFileContent;
	}
	public static void resizeButton(UISprite sprite, ButtonBkgType buttonType){
		switch (buttonType) {
		case ButtonBkgType.mainBtn:
			sprite.setSize(318*UI.scaleUI,80*UI.scaleUI);
		break;
		case ButtonBkgType.mainBtnSm:
			sprite.setSize(250*UI.scaleUI,80*UI.scaleUI);
		break;
		case ButtonBkgType.superBtn:
			sprite.setSize(190*UI.scaleUI,106*UI.scaleUI);
		break;
		case ButtonBkgType.scoreBkg:
			sprite.setSize(240*UI.scaleUI,80*UI.scaleUI);
		break;
		case ButtonBkgType.moon:
			sprite.setSize(116*UI.scaleUI,80*UI.scaleUI);
		break;
		
		}
	}
}
