/*
 * Base for every super hit. It keeps settings read from data, the owned count and a sound, and
 * runs the activation flow that subclasses shape through protected on-hooks. activate either runs
 * an instant hit at once or makes the hit the manager's pending ActiveHit; a later touch passes it
 * to activateItems. Board passes call updateBoard, which offers each cell to onAddItem and then
 * onUpdateItem. save and load use one space-separated line per hit: type, per-move flag, count,
 * then subclass fields.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class TSuperHit
{
	private SuperHitType superHitType = SuperHitType.MaxSuperHitType;
	private string id = string.Empty;
	private string description = string.Empty;
	private int energy = 0;
	private int cost = 0;
	private int count = 0;
	private bool defalult = false;
	private bool activeMoveUpdate = false;

	protected Item item = null;
	protected bool instantHit = false;
	protected bool selfActivatedHit = false;

	/// <summary>
	/// Starting count used by restart and initializeLoad; buyCount is what one purchase adds.
	/// </summary>
	private int defCount = 1;
	private int buyCount = 1;

	protected TSound pressSuper;

	//
	// Public Methods
	//

	public TSuperHit(SuperHitType pSuperHitType)
	{ 
		superHitType = pSuperHitType;
		// The sound name is "super" plus the unpadded type number, unlike the two-digit image
		// names.
		pressSuper = SoundManager.Instance.createSound("super"+((int)HitType).ToString(),SoundManager.TChannelType.FX,true);
	}

	/// <summary>
	/// Uncharged calls, and any call while another hit is pending, only log and return false. With
	/// no count left or the game over, the buy dialog opens if coins cover Cost.
	/// </summary>
	public bool activate(bool charged = true)
	{
		if( charged && SuperHitManager.Instance.ActiveHit == null )
		{
			if( count <= 0 || GameManager.Instance.isGameOver )
			{
				if( GameManager.Instance.coins < this.Cost )
				{
				}
				else
				{
					buySuperHitShow();
				}
				return false;
			}
			AdManager.Instance.logFlurry("SuperHit" + HitType.ToString());
			ParseManager.LogEvent("superHits","SuperHit"+HitType.ToString(),"Game","playState");
			// a used hit spends one of its count; the game is saved with it spent
			if( !onActivate(charged) ) return false;
			count--;
			GameManager.Instance.SaveGameData(false);
			return true;
		}
		ParseManager.LogEvent("superHits","SuperHitUncharged"+HitType.ToString(),"Game","playState");
		AdManager.Instance.logFlurry("SuperHitUncharged" + HitType.ToString());
		return false;
	}

	public void soundActivate()
	{
		if( pressSuper != null && !pressSuper.isPlaying )
		{	pressSuper.Play(false);
		}
	}

	public void soundCharge()
	{
	}

	public void buySuperHitShow()
	{
		SuperHitManager.Instance.BuyingSuperHit = this;
		SuperHitManager.Instance.onBuyButtonPress = null;
		SuperHitManager.Instance.onBuyButtonPress = buyCurrentItem;
		// The button runs onBuyButtonPress, just pointed at this hit's buyCurrentItem.
		UIDialogsManager.Instance.showMsgDlg(Description + "\n+" + BuyCount, LanguageManager.getText("BUY") + " " + Cost, true, false,
			() => { SuperHitManager.Instance.onBuyButtonPress(); return true; });
	}

	/// <summary>
	/// Charges Cost by passing a negative value to IncCoins.
	/// </summary>
	public void buyCurrentItem()
	{
		this.buy(BuyCount);
		GameManager.Instance.IncCoins = (-Cost);
	}

	/// <summary>
	/// Clears board selection and stores the touched item before the hook runs; sound plays only on
	/// success.
	/// </summary>
	public bool activateItems(Item pItem=null)
	{
		GameBoardManager.Instance.selectItems(false, true, 1f);
		item = pItem;
		bool success = onActivateItems();
		if( success )
		{
			soundActivate();
		}
		return success;
	}

	protected virtual bool onActivateItems()
	{
		return GameBoardManager.Instance.superHit(this);
	}

	protected bool activateInstant()
	{
		return onActivateInstant();
	}

	protected virtual bool onActivateInstant()
	{
		return GameBoardManager.Instance.superHit(this);
	}
	
	/// <summary>
	/// A non-instant hit is refused while items move or a chain holds items. Otherwise it becomes
	/// pending and returns true before any item is hit, so its count is spent at this point.
	/// </summary>
	protected virtual bool onActivate(bool charged)
	{
		if( instantHit )
		{	bool success = activateInstant();
			if( success )
			{
				soundActivate();
			}
			return success;
		}
		else
		{
			if( GameBoardManager.Instance.IsMovingItems || ChainItems.Instance.CountItems > 0 ) return false;
			SuperHitManager.Instance.ActiveHit = this;
			GameBoardManager.Instance.selectItems(true, true, 1f);
			return true;
		}
	}

	public bool moveUpdate()
	{
		if( ActiveMoveUpdate )
		{
			return onMoveUpdate();
		}
		return false;
	}

	protected virtual bool onMoveUpdate()
	{
		return false;
	}

	public bool activeUpdate()
	{
		return onActiveUpdate();
	}

	protected virtual bool onActiveUpdate()
	{
		return true;
	}

	public bool addItem(Item item, ChainItems chainItems)
	{
		if( item == null || (item != null && item.isMoving) ) { return false; }
		return onAddItem(item, chainItems);
	}

	protected virtual bool onAddItem(Item item, ChainItems chainItems)
	{
		return false;
	}

	public bool updateItem(Item item)
	{
		return onUpdateItem(item);
	}

	protected virtual bool onUpdateItem(Item item)
	{
		return false;
	}

	public bool updateChain(ChainItems chainItems)
	{
		return onUpdateChain(chainItems);
	}

	/// <summary>
	/// preUpdateBoard runs once first. A cell that joins the chain makes the result true; one the
	/// subclass updates sets updateItems; any other is unselected.
	/// </summary>
	public bool updateBoard(Item[,] items, int rows, int columns, ChainItems chainItems, ref bool updateItems)
	{
		preUpdateBoard(items, rows, columns);

		bool dirty = false;
		for( int r = 0; r < rows; r++ )
		{
			for( int c = 0; c < columns; c++ )
			{
				if( addItem(items[r, c], chainItems) )
				{
					dirty = true;
				}
				else
				if( updateItem(items[r, c]) )
				{
					updateItems = true;
				}
				else
				{
					items[r, c].unSelectItem(false);
				}
			}
		}
		return dirty;
	}

	protected virtual void preUpdateBoard(Item[,] items, int rows, int columns)
	{
	}

	protected virtual bool onUpdateChain(ChainItems chainItems)
	{
		return false;
	}

	/// <summary>
	/// Row and column are read before clearing, then a new item of itemType is created in that
	/// cell.
	/// </summary>
	protected bool updateItemType(Item item, ItemType itemType)
	{
		int column = item.column;
		int row = item.row;
		item.clearItem(true);
		item.superHit();

		return GameBoardManager.Instance.createAndAddItem(row, column, itemType);
	}

	protected bool addItemType(Item item, ChainItems chainItems)
	{
		if( !item.selected ) { item.selectItem(true, false, 1f); }
		chainItems.addItem(item);
		return true;
	}

	public bool buy(int count=1)
	{
		bool success = true;
		this.count += count;

		UIManager.Instance.panelBottom.updateSuperHitsCount();
		GameManager.Instance.SaveGameData(false);

		return success;
	}

	/// <summary>
	/// Resets count to its starting value and returns false.
	/// </summary>
	public bool restart()
	{
		bool success = false;
		count = defCount;
		return success;
	}

	//
	// Public Access Methods
	//

	public bool isSelfActivated { get { return selfActivatedHit; } }
	public int Energy { get { return energy; } }
	public int Cost { get { return cost; } }
	public int BuyCount { get { return buyCount; } }
	public bool Default { get { return defalult; } }
	public string Description { get { return description; } }
	public string Id { get { return id; } }
	public SuperHitType HitType { get { return superHitType; } }
	/// <summary>
	/// The type is padded to two digits, so type 3 gives super03.png.
	/// </summary>
	public string ImgId { get { string imgId = "super"+((int)HitType).ToString("D2")+".png"; return imgId; } }
	public string ImgReadyId { get { string imgId = "super"+((int)HitType).ToString("D2")+"ready.png";; return imgId; } }
	public string ImgBkgId { get { string imgId = "superBtn.png";; return imgId; } }
	public bool Bought { get { return count > 0; } }
	public int Count { get { return count; } }
	public bool ActiveMoveUpdate { get { return activeMoveUpdate; } set { activeMoveUpdate = value; } }

	//
	// Load / Save Methods
	//
	
	public bool initializeLoad(IDictionary itemData)
	{
		// All reads are attempted, since &= does not short-circuit; the result is true only if
		// each succeeds.
		bool success = true;
		success &= itemData.GetIntValue("time", ref energy);
		success &= itemData.GetIntValue("cost", ref cost);
		success &= itemData.GetIntValue("count", ref buyCount);
		success &= itemData.GetBoolValue("default", ref defalult);
		count = defCount;
		
		success &= itemData.GetStringValue("id", ref id);
		success &= itemData.GetStringValue("description", ref description);

		return success;
	}

	public bool save(StreamWriter fileWriter)
	{
		bool success = true;

		// Example: type 2, flag on, count 4 writes "2 1 4", followed by any onSave fields.
		fileWriter.Write((int)superHitType);
		fileWriter.Write(" ");
		fileWriter.Write(ActiveMoveUpdate ? 1 : 0);
		fileWriter.Write(" ");
		fileWriter.Write(count);
		onSave(fileWriter);
		fileWriter.WriteLine(string.Empty);

		return success;
	}

	protected virtual bool onSave(StreamWriter fileWriter)
	{
		return true;
	}

	/// <summary>
	/// data[0] is the type, read by the manager. A set flag re-registers the hit for per-move
	/// updates. The result is true only when fields past index 2 exist and onLoad succeeds.
	/// </summary>
	public bool load(string[] data)
	{
		bool success = false;
		if( data.Length >= 2 )
		{
			ActiveMoveUpdate = (int.Parse(data[1]) == 0) ? false : true;
			if( ActiveMoveUpdate )
			{
				SuperHitManager.Instance.moveActivateSuperHit(HitType, true);
			}

			count = int.Parse(data[2]);

			if( data.Length > 3 )
			{
				success = onLoad(data, 3);
			}
		}
		return success;
	}

	protected virtual bool onLoad(string[] data, int startIdx)
	{
		bool success = true;
		return success;
	}
}
