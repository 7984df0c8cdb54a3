/*
 * Keeps the registry of super hits: a static id-to-type table, filled when the first instance is
 * enabled, and TSuperHit objects built from settings data by loadItemsData. Buying, counting and
 * lookups return false, -1 or null for a type that never loaded. There are two activation tracks.
 * One is a list of hits run once per move by moveUpdate. The other is a single pending ActiveHit
 * that boardTouchEnd and activeHitCheck hand to a touched item. save writes each loaded hit and
 * then a block marker; load reads them back and refills the bottom panel slots.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SuperHitManager : ScriptableObject, ISaved {

	public delegate void BuyButtonDelegate( );
	
	/// <summary>
	/// Set only by the first OnEnable while none exists, and cleared in that instance's OnDestroy.
	/// </summary>
	private static SuperHitManager instance = null;
	/// <summary>
	/// Static so lookups work before an instance exists; cleared when the instance is destroyed so a
	/// new instance can refill it without duplicate-key errors.
	/// </summary>
	public static Dictionary<string, SuperHitType> superHitsTypeId = new Dictionary<string, SuperHitType>();
	
	private Dictionary<SuperHitType, TSuperHit> superHits = new Dictionary<SuperHitType, TSuperHit>();
	/// <summary>
	/// Holds the same types as the dictionary keys, in load order, which sets the order for default
	/// slots, restarts and saving.
	/// </summary>
	private List<SuperHitType> superHitsTypes = new List<SuperHitType>();
	public List<SuperHitType> SuperHitsTypes { get { return superHitsTypes; } }

	private List<TSuperHit> superHitsActive = new List<TSuperHit>();
	private TSuperHit activeSuperHit = null;
	private Item activeHitItem = null;
	public SuperHitType insertingSuperHit = SuperHitType.MaxSuperHitType;

	public SuperHitManager()
	{
	}
	
	public static SuperHitManager Instance
	{
		get { return instance; }
	}

	public TSuperHit getSuperHit(SuperHitType superHit)
	{
		if( !superHits.ContainsKey(superHit) ) return null;
		return superHits[superHit];
	}

	public bool buySuperHit(SuperHitType superHit, int count=1)
	{
		if( !superHits.ContainsKey(superHit) ) return false;
		return superHits[superHit].buy(count);
	}

	public int getSuperHitCount(SuperHitType superHit)
	{
		if( !superHits.ContainsKey(superHit) ) return (-1);
		return superHits[superHit].Count;
	}

	public TSuperHit BuyingSuperHit { get; set; }
	public BuyButtonDelegate onBuyButtonPress = null;

	/// <summary>
	/// Adds or removes the hit only when that changes list membership, so a type is listed at most
	/// once. The result is false only for an unloaded type. Example: activating a type already
	/// listed just sets its flag and returns true.
	/// </summary>
	public bool moveActivateSuperHit(SuperHitType superHit, bool activate)
	{
		bool dirty = false;

		if( !superHits.ContainsKey(superHit) ) return dirty;

		foreach( TSuperHit hit in superHitsActive )
		{
			if( hit.HitType == superHit )
			{	dirty = true;
				break;
			}
		}

		superHits[superHit].ActiveMoveUpdate = activate;
		if( (!activate && !dirty)||(activate && dirty) )
		{	dirty = true;
			return dirty;
		}

		dirty = true;
		if( activate )
		{
			superHitsActive.Add(superHits[superHit]);
		}
		else
		{
			superHitsActive.Remove(superHits[superHit]);
		}

		return dirty;
	}

	/// <summary>
	/// i advances only when the entry stays, because Remove shifts the next entry into slot i.
	/// </summary>
	public void moveUpdate()
	{
		int i = 0;
		while( i < superHitsActive.Count )
		{
			if( !superHitsActive[i].moveUpdate() )
			{
				superHitsActive[i].ActiveMoveUpdate = false;
				superHitsActive.Remove(superHitsActive[i]);
			}
			else{ i++; }
		}
	}

	public Item ActiveHitItem { get { return activeHitItem; } }

	/// <summary>
	/// Setting a non-null hit forgets the last touched item; setting null keeps it.
	/// </summary>
	public TSuperHit ActiveHit
	{
		get { return activeSuperHit; }
		set
		{
			activeSuperHit = value;
			if( value != null ) activeHitItem = null;
		}
	}

	public void updateActiveHit()
	{
		if( ActiveHit != null && !ActiveHit.activeUpdate() )
		{
			ActiveHit = null;
		}
	}

	/// <summary>
	/// The pending hit is cleared whether or not activation succeeded.
	/// </summary>
	public bool activeHitCheck(Item item)
	{
		bool dirty = false;

		if( activeSuperHit != null )
		{
			activeHitItem = item;
			dirty = activeSuperHit.activateItems(item);
			activeSuperHit = null;
		}

		return dirty;
	}

	/// <summary>
	/// Self-activated hits ignore touches, so one touch consumes a non-self-activated pending hit.
	/// </summary>
	public bool boardTouchEnd(int x, int y)
	{
		if( ActiveHit != null && !ActiveHit.isSelfActivated )
		{
			Item item = GameBoardManager.Instance.getItemUnderPosition(x, y, true);
			return Instance.activeHitCheck(item);
		}

		return false;
	}

	//
	// MonoBehaviour Functions
	//

	void OnEnable()
	{
		if( instance == null )
		{
			instance = this;
			superHitsTypeId.Add("1", SuperHitType.TimePlus);
			superHitsTypeId.Add("2", SuperHitType.ClearColors);
			superHitsTypeId.Add("3", SuperHitType.ClearCombo);
			superHitsTypeId.Add("4", SuperHitType.ClearCross);
			superHitsTypeId.Add("5", SuperHitType.ClearColor);
			superHitsTypeId.Add("6", SuperHitType.ClearSquare);
		}
	}
	
	protected void OnDestroy()
	{
		// Only the registered instance clears shared state, so destroying a second copy leaves the
		// table filled.
		if( instance != this ) return;
		superHitsTypeId.Clear();
		superHitsTypes.Clear();
		instance = null;
	}
	
	//
	// Private Functions
	//
	
	private TSuperHit createSuperHit(SuperHitType superHitType)
	{
		// Any type outside these six cases yields null.
		switch( superHitType )
		{
			case SuperHitType.TimePlus : return (new SuperHitTime(superHitType));
			case SuperHitType.ClearColors : return (new SuperHitColors(superHitType));
			case SuperHitType.ClearCombo : return (new SuperHitCombo(superHitType));
			case SuperHitType.ClearCross : return (new SuperHitCross(superHitType));
			case SuperHitType.ClearColor : return (new SuperHitColor(superHitType));
			case SuperHitType.ClearSquare : return (new SuperHitSquare(superHitType));
		}

		return null;
	}
	
	/// <summary>
	/// Reads keys "1" up to the table size; each entry's own id field picks the type. Example: with
	/// six types, keys "1" to "6" are read, and a missing key only logs a warning.
	/// </summary>
	public void loadItemsData(IDictionary itemsData)
	{
		if( instance == null ) return;

		for( int i = 1; i <= superHitsTypeId.Count; i++ )
		{
			IDictionary itemData = (IDictionary)itemsData[""+i];
			if( itemData != null )
			{
				string id = string.Empty;
				itemData.GetStringValue("id", ref id);
				if( superHitsTypeId.ContainsKey(id) )
				{
					SuperHitType hitType = superHitsTypeId[id];
					// Only a type whose settings load is listed, so lookups by this list find it.
					TSuperHit superHit = createSuperHit(hitType);
					if( superHit.initializeLoad(itemData) == true )
					{
						superHitsTypes.Add(hitType);
						superHits.Add(hitType, superHit);
					}
					else
					{	Debug.LogWarning("SuperHit Data not found, id = "+id);
					}
				}
			}
			else
			{	Debug.LogWarning("SuperHit Data not found, at "+i);
			}
		}
	}

	/// <summary>
	/// Example: with 3 active slots and 4 default hits, the fourth default is left out.
	/// </summary>
	public void insertDefaultHits()
	{
		int slotPos = 0;
		UIDPanelBottom panelBottom = (UIDPanelBottom)UIDialogsManager.Instance.getDialog(UIDialogsType.PANELBOTTOM);
		foreach( SuperHitType hitType in superHitsTypes )
		{
			if( superHits[hitType].Default )
			{
				panelBottom.slotInsertSuperHit(slotPos, hitType);
				slotPos++;
				if( slotPos >= panelBottom.ActiveSlotCount ) break;
			}
		}
	}

	public void restartGame()
	{
		foreach( SuperHitType hitType in superHitsTypes )
		{
			superHits[hitType].restart();
		}
		insertDefaultHits();
	}

	public void restartLevel()
	{
		ActiveHit = null;
	}
	
	//
	// ISaved Methods
	//
	
	public bool save(StreamWriter fileWriter)
	{
		// One line per loaded hit, then a blank line and the marker that closes this block.
		foreach( SuperHitType hitType in superHitsTypes )
		{
			superHits[hitType].save(fileWriter);
		}

		// save end
		fileWriter.WriteLine(string.Empty);
		fileWriter.WriteLine("[block]");
		
		return true;
	}
	
	/// <summary>
	/// Skips the first line and reads up to the third-to-last. Each line starts with a numeric
	/// type; only loaded types are applied, filling panel slots in file order.
	/// </summary>
	public bool load(string fileLinesBlock, bool convertPrev = false)
	{
		UIDPanelBottom panelBottom = (UIDPanelBottom)UIDialogsManager.Instance.getDialog(UIDialogsType.PANELBOTTOM);

		int slotPos = 0;
		
		string[] dataLines = fileLinesBlock.Split('\n');
		for( int i=1; i < dataLines.Length-2; i++ )
		{
			string[] data = dataLines[i].Split(' ');
			SuperHitType hitType = (SuperHitType)int.Parse(data[0]);

			if( superHits.ContainsKey(hitType) )
			{
				superHits[hitType].load(data);

				if( panelBottom != null )
				{	panelBottom.slotInsertSuperHit(slotPos, hitType);
					slotPos++;
				}
			}
		}

		UIManager.Instance.panelBottom.updateSuperHitsCount();
		return true;
	}
}
