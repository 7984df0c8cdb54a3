/*
 * Tracks the chain of board items a player drags through, draws it as an arrow polyline, and
 * resolves it when the drag ends. Initialize registers the single instance, prefabricates the
 * arrow pieces and hides the ray and figure sprites; initializeSound and initializeRays are
 * separate calls. Each pointer position goes through addItemToChain, where selectItem decides
 * whether the item extends, shortens or closes the chain, which chainItems keeps in touch order.
 * dropChain either resets a short chain or removes the items in sorting order, scores them, plays
 * the closing effect through checkChainDrop, and then clears all chain state. A separate tutorial
 * path draws arrow points without touching the chain.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChainItems
{
	/// <summary>
	/// The numeric value of each shape is used directly as the figures sprite frame index, so
	/// reordering these changes which frame is shown.
	/// </summary>
	public enum TFiguresType
	{
		TRIANGLE = 0,
		SQUARE,
		ROMB,
		PARALL,
		ZET,
		ZIGZAG,
		MAX,
	};
	#region Singelton

	/// <summary>
	/// Only Initialize sets this, so Instance returns null until Initialize has run once.
	/// </summary>
	public static ChainItems instance = null;

	public static ChainItems Instance {
		get {
			return instance;
		}
	}
	#endregion

	/// <summary>
	/// Last item found under the pointer. Repeated move events over the same item are ignored until
	/// the pointer reaches another item, and clearChain resets it.
	/// </summary>
	private Item prevSelectedItem=null;
	/// <summary>
	/// Holds the chain in the order items joined. Index 0 sets the chain's type and colour, and the
	/// chain grows from the last item.
	/// </summary>
	private List<Item> chainItems = new List<Item>();
	/// <summary>
	/// Copy of chainItems sorted by SortingOrder, rebuilt by updateChainOrdered and used for
	/// per-item updates and removal on drop.
	/// </summary>
	private List<Item> chainItemsOrdered = new List<Item>();
	private PolyLine arrowLine = new PolyLine (null, true);
	private Dictionary<PolyLine.LineKnotType,string> arrowLineKnotTypeID= new Dictionary<PolyLine.LineKnotType, string>();
	private int itemOrder=1;

	private bool initialized=false;
	//	Sounds
	private TSound chainDropClosed;
	private TSound[] chainDrops = new TSound[3];
	/// <summary>
	/// Indexed by (int)item.type in addItemToChain. initializeSound fills only slots 0 to 4, so any
	/// later slot stays null.
	/// </summary>
	private TSound[] chainAddSound = new TSound[(int)ItemType.MaxItemType];

	private OTSprite rays;
	private OTSprite figures;

	private OTTweenX rayTween;
	private OTTweenX figureTween;

	/// <summary>
	/// Holds the figure size from before the grow tween so rayShownEnd can restore it. Zero means
	/// no figure animation has run yet.
	/// </summary>
	private Vector2 figureSize=Vector2.zero;

	private bool usingFigureAnimate;
	/// <summary>
	/// The initialized flag makes repeat calls do nothing. The knot map has to be filled before
	/// setIDs hands it to arrowLine. The prefabricate counts ask OT for 10 pieces of each line and
	/// corner kind and 2 of each end kind.
	/// </summary>
	public void Initialize(){
		if(initialized)
			return;	
		instance=this;
		this.initialized=true;
		arrowLineKnotTypeID.Add(PolyLine.LineKnotType.Line, "ar_line");
		arrowLineKnotTypeID.Add(PolyLine.LineKnotType.Begin, "ar_begin");
		arrowLineKnotTypeID.Add(PolyLine.LineKnotType.End, "ar_end");
		arrowLineKnotTypeID.Add(PolyLine.LineKnotType.Corner90, "ar_corner90");
		arrowLineKnotTypeID.Add(PolyLine.LineKnotType.Corner45, "ar_corner45");
		arrowLineKnotTypeID.Add(PolyLine.LineKnotType.Corner135, "ar_corner135");
		
		int lineNum = 10;
		int beginEndNum = 2;
		OT.PreFabricate(arrowLineKnotTypeID[PolyLine.LineKnotType.Line], lineNum);
		OT.PreFabricate(arrowLineKnotTypeID[PolyLine.LineKnotType.Begin], beginEndNum);
		OT.PreFabricate(arrowLineKnotTypeID[PolyLine.LineKnotType.End], beginEndNum);
		OT.PreFabricate(arrowLineKnotTypeID[PolyLine.LineKnotType.Corner90], lineNum);
		OT.PreFabricate(arrowLineKnotTypeID[PolyLine.LineKnotType.Corner45], lineNum);
		OT.PreFabricate(arrowLineKnotTypeID[PolyLine.LineKnotType.Corner135], lineNum);
		
		arrowLine.setIDs(arrowLineKnotTypeID);
		arrowLine.setBaseAngle(90);

		// GameObject.Find needs scene objects named rays and figures, and both sprites start
		// hidden.
		this.rays=GameObject.Find("rays").GetComponent<OTSprite>();
		this.rays.visible=false;

		this.figures=GameObject.Find("figures").GetComponent<OTSprite>();
		this.figures.visible=false;
	}

	public void initializeSound(){ 
		this.chainDrops[0]=SoundManager.Instance.createSound("chainDrop0",SoundManager.TChannelType.UI,true);
		this.chainDrops[1]=SoundManager.Instance.createSound("chainDrop1",SoundManager.TChannelType.UI,true);
		this.chainDrops[2]=SoundManager.Instance.createSound("chainDrop2",SoundManager.TChannelType.UI,true);
		this.chainDropClosed = SoundManager.Instance.createSound("chainDropClosed",SoundManager.TChannelType.UI,true);
		// All five add sounds play at 0.3 volume. Their slot order has to match ItemType values.
		float volume = 0.3f;
		this.chainAddSound[0]=SoundManager.Instance.createSound("blue",SoundManager.TChannelType.UI,true).Volume(volume);
		this.chainAddSound[1]=SoundManager.Instance.createSound("yellow",SoundManager.TChannelType.UI,true).Volume(volume);
		this.chainAddSound[2]=SoundManager.Instance.createSound("red",SoundManager.TChannelType.UI,true).Volume(volume);
		this.chainAddSound[3]=SoundManager.Instance.createSound("magenta",SoundManager.TChannelType.UI,true).Volume(volume);
		this.chainAddSound[4]=SoundManager.Instance.createSound("green",SoundManager.TChannelType.UI,true).Volume(volume);
	}

	public void initializeRays(){
		// Each scale is the UI dimension divided by the current size, so multiplying gives exactly
		// UI.width by UI.height. For example, a 512x512 sprite on a 1024x768 UI becomes 1024x768.
		float scaleX = UI.width/this.rays.size.x;
		float scaleY = UI.height/this.rays.size.y;
		this.rays.size = new Vector2(this.rays.size.x*scaleX,this.rays.size.y*scaleY);
	}

	/// <summary>
	/// Returns true only when selectItem hands back a selected item, and it refuses everything
	/// while a super hit is active.
	/// </summary>
	public bool addItemToChain( int x, int y){
		if (SuperHitManager.Instance.ActiveHit != null)
						return false;
		Item item = this.selectItem (x, y);
		if (item != null && item.selected) {
			// Runs before Add, so for the first item the list is still empty and joinChain calls
			// startChains, which takes the arrow colour from this item.
			this.joinChain (item, false);
			this.chainItems.Add (item);
			if (this.chainItems.Count == 1) {
				// The first item disables the rest of the board, and clearChain undoes this.
				GameBoardManager.Instance.setDisableItems(true);		
			}
			this.chainAddSound[(int)item.type].Play(false);
			this.arrowLine.addPoint(item.position,false);
			this.updateChainItems();
			return true;
		}
		return false;
	}

	public void updateChainItems(){

		this.updateChainOrdered ();
		//update chain items
		for (int i = 0; i < this.chainItemsOrdered.Count; i++) {
			this.chainItemsOrdered [i].updateChain ();
		}
	}
	private void updateChainOrdered(){
		this.chainItemsOrdered.Clear ();
		this.chainItemsOrdered.AddRange (this.chainItems);
		// List.Sort is not stable, so items with equal SortingOrder can come out in any relative
		// order.
		this.chainItemsOrdered.Sort(delegate(Item a, Item b) {
			return a.SortingOrder.CompareTo (b.SortingOrder);
		});
	}
	
	/// <summary>
	/// If firstItem is true or the chain is empty, the arrow colour comes from this item and
	/// itemOrder resets. Any non-null item is then told it joined.
	/// </summary>
	private void joinChain(Item item,bool firstItem){
		if (!firstItem && chainItems.Count>0) {

		}else{
			this.startChains(item);	
		}
		if(item!=null)
		   item.addToChain ();
	}
	private void startChains(Item item){
		this.arrowLine.lineColor=item.lineColor;
		this.itemOrder = 1;
	}	
	/// <summary>
	/// Appends without selecting, drawing or re-sorting. dropChain's count check or the next
	/// updateChainItems rebuilds the sorted copy.
	/// </summary>
	public void addItem(Item item){
		this.chainItems.Add (item);
	}
	/// <summary>
	/// Skips a null sound and one that is already playing, so overlapping drops don't restart it.
	/// </summary>
	private void playSound(TSound sound){
		if (sound != null && !sound.isPlaying)
						sound.Play (false);
	}
	/// <summary>
	/// &amp;&amp; binds tighter than ||, so a normal chain of at most CHAINMINITEMS items resets,
	/// and so does any chain, super hit included, that the tutorial check rejects. With
	/// CHAINMINITEMS at 1, a single-item chain is just unselected.
	/// </summary>
	public bool dropChain( bool superHit=false){	
		this.rays.visible=false;

		if(!superHit && this.chainItems.Count <= Definitions.CHAINMINITEMS || !GameManager.Instance.checkChainTutorial(this.chainItems.Count,this.ChainClosed)){
			this.resetChain();
			return true;
		}
		if(!superHit){
			// On a normal drop, seven or more items or a closed loop doubles each item's
			// coefficient and turns on the 2X score flag.
			if(this.chainItems.Count>=7 || this.ChainClosed){
				this.updateChainItemCoef(2);
				UIManager.Instance.panelTop.score2X = true;
			}
		}
		// The counts differ after addItem or itemsLeft changed chainItems without a re-sort, so
		// the rebuild keeps removal in step with the real chain.
		if(this.chainItems.Count!=this.chainItemsOrdered.Count){
			this.updateChainOrdered();
		}
		bool canDrop=true;
		canDrop |= superHit;
		int countItems=0;
		Item lastItem = this.chainItems[this.chainItems.Count-1];
		if(superHit)
			lastItem = SuperHitManager.Instance.ActiveHitItem;
		Vector2 position=lastItem.position;
		Color color=lastItem.lineColor;
		// ScoreRound is sampled before removal so the difference afterwards is this drop's score.
		// For example, 1200 before and 1350 after sends a 150 popup from the last item's position.
		int scoreRound=GameManager.Instance.ScoreRound;
		for (int i = 0; i < this.chainItemsOrdered.Count; i++) {
			if(canDrop){
				// An item that refuses removal is unselected on a normal drop but removed anyway
				// on a super hit. Only removed items count toward the refill passed to
				// moveNewItems.
				bool tryDropped=this.chainItemsOrdered[i].tryRemoveItem();
				if(!tryDropped && !superHit){
					this.chainItemsOrdered[i].unSelectItem(false);
				}else{
					this.chainItemsOrdered[i].removeItem();
					countItems++;
				}
			}else{
				this.chainItemsOrdered[i].unSelectItem(false);
			}
		}
		if(canDrop){
			// moveNewItems runs as a coroutine on the board manager, so refilling carries on over
			// later frames after dropChain returns.
			GameBoardManager.Instance.StartCoroutine (GameBoardManager.Instance.moveNewItems (countItems,superHit));
			// checkChainDrop reads chainItems and ChainClosed, so it has to run before clearChain
			// empties them.
			this.checkChainDrop(superHit,this.ChainClosed);
			int dScore =GameManager.Instance.ScoreRound - scoreRound;
			if(dScore>0){
				UIManager.Instance.chain.scoreMove(dScore,position,color);
			}
			GameManager.Instance.chainDrop();
			UIManager.Instance.panelTop.LevelProgress = GameManager.Instance.LevelProgress;
		}
		// Sampled before clearChain empties the list. A closed chain passes false so its rays stay
		// on.
		bool chainDropped=this.chainItemsOrdered.Count>0;
		this.clearChain(!this.ChainClosed);
		return chainDropped;
	}

	private void checkChainDrop(bool superHit,bool chainClosed){
		// "near" means items 0 and 1 share a column or row; a super hit's chain may hold only one.
		bool near=this.chainItems.Count>1 && (this.chainItems[0].column==this.chainItems[1].column 
			|| this.chainItems[0].row==this.chainItems[1].row) ;
		TFiguresType figureType=this.arrowLine.getFigureType(chainClosed,near);
		if(!superHit){
			int soundID=1;
			TSound sound=this.chainDrops[soundID];
			if(!GameManager.Instance.ZenMode){
				playSound(sound);
			}
			if(chainClosed){
				AdManager.Instance.logFlurry("Closed_"+this.chainItems.Count);
				ParseManager.LogEvent("figure","Closed_"+this.chainItems.Count,"Game","playState");
			}
		}else if(chainClosed){
			playSound(this.chainDropClosed);
		}	
		// A figure needs more than two items, and then either a closed chain or a ZET shape on a
		// normal drop.
		bool showFigure=this.chainItems.Count>2 && ((!superHit && figureType==TFiguresType.ZET) || chainClosed);
		if(showFigure){
			this.onFigureShow(figureType);	
			if (!GameManager.Instance.ZenMode) {
				int roundTime=1;
				if(this.chainItems.Count>3){
					// For example, 3 items keep 1, 4 items give Round(2.1)=2, 5 give Round(2.6)=3
					// and 7 give Round(3.6)=4. Moves mode then subtracts one, so a 3-item figure
					// adds nothing there.
					roundTime = (int)Mathf.Round(this.chainItems.Count/2.0f+.1f);
				}
				if(GameManager.Instance.MovesMode){
					roundTime--;
				}
				if(roundTime>0){
					GameManager.Instance.addRoundTime(roundTime);
				}
			}
		}
	}
	private void onFigureShow(ChainItems.TFiguresType figureType){
		// Stops running tweens so a new figure doesn't overlap the last fade. The rays fade in to
		// 0.6 over 0.3 s, and rayShown then starts the fade-out.
		this.stopRayTween ();
		this.rays.tintColor = this.chainItems[0].lineColor;
		this.rays.alpha = 0.0f;
		this.rays.visible = true;
		this.rayTween = new OTTweenX (this.rays, .3f, OTEasing.Linear)
							.Tween(OTTweenX.TweenType.Alpha,0.6f);
		this.rayTween.onTweenFinish=this.rayShown;

		if (!this.usingFigureAnimate)
						return;

		// The frame is chosen by shape, tinted with the chain colour, and grown to 1.5 times its
		// size while fading in.
		this.figures.frameIndex = (int)figureType;
		this.figureSize = this.figures.size;
		this.figures.tintColor = this.chainItems[0].lineColor;
		this.figures.alpha = 0.0f;
		this.figures.visible = true;
		this.figureTween = new OTTweenX (this.figures, .3f, OTEasing.Linear)
							.Tween(OTTweenX.TweenType.Alpha,1.0f)
							.Tween(OTTweenX.TweenType.Size,new Vector2(this.figureSize.x*1.5f,this.figureSize.y*1.5f));

	}


	private void rayShown(OTTweenX tween){
		
		// Rays fade out over 0.5 s and then call rayShownEnd, while the figures fade out over 0.3
		// s alongside them.
		this.rayTween = new OTTweenX (this.rays, .5f, OTEasing.Linear)
							.Tween(OTTweenX.TweenType.Alpha,0.0f);
		this.rayTween.onTweenFinish=this.rayShownEnd;

		this.figureTween = new OTTweenX (this.figures, .3f, OTEasing.Linear)
										.Tween(OTTweenX.TweenType.Alpha,0.0f);
	
	}
	private void rayShownEnd(OTTweenX tween){
		this.rays.visible = false;
		// Restores the pre-grow size so the next 1.5x growth starts from the base size instead of
		// compounding.
		if (this.figureSize != Vector2.zero) {
			this.figures.size= this.figureSize;
		}
		this.figures.visible = false;	
	}

	private void stopRayTween(){
		if (this.rayTween != null && this.rayTween.isRunning) {
			this.rayTween.Stop(true);
				}
		if (this.figureTween != null && this.figureTween.isRunning) {
			this.figureTween.Stop(true);
		}
	}

	/// <summary>
	/// Trims the chain to countItems by unselecting and removing random items. The arrow line and
	/// sorted copy are left alone, so dropChain's count check rebuilds the sorted list. A
	/// countItems at or above the chain size changes nothing.
	/// </summary>
	public void itemsLeft(int countItems,bool superHit=true){
		while(this.chainItems.Count>countItems){
			int rndIndex=Random.Range(0,this.chainItems.Count);
			this.chainItems[rndIndex].unSelectItem(false);
			this.chainItems.RemoveAt(rndIndex);
		}
	}
	public void superHitChain(){
		foreach(Item item in chainItems){
			item.superHit();
		}
	}	
	public bool resetChain(bool instant=false){
		for (int i = 0; i < this.chainItems.Count; i++) {
			this.chainItems[i].unSelectItem(instant);
		}
		this.clearChain(true);
		return true;
	}
	public void clearRays(){
		this.rays.visible=false;
	}
	public bool clearChain(bool clearChainClosedEffect=true){
		// The setter hides the rays here. Turning them back on has to come after this line, so a
		// kept closed effect stays visible.
		this.ChainClosed=false;
		if(!clearChainClosedEffect){
			this.rays.visible = true;
		}
		this.chainItems.Clear ();
		this.chainItemsOrdered.Clear ();
		this.arrowLine.clearPoints (0,false);
		this.prevSelectedItem = null;
		GameBoardManager.Instance.setDisableItems (false);
		return true;
	}

	private bool chainClosed=false;
	public bool ChainClosed{
		get{ return chainClosed;}
		set{
			if (value!=chainClosed) {
				chainClosed=value;
				if(chainClosed){
					// Needs at least one chain item for its colour. Only a change of value acts.
					this.rays.tintColor = this.chainItems[0].lineColor;
					this.rays.alpha = 0.2f;
					this.rays.visible = true;
				}else{
					this.rays.visible = false;
				}

			}
		}
	}
	private Item selectItem(int x,int y){
		// The item is fetched before the super hit check. Returns the item to append, or null when
		// nothing should be appended.
		Item item =GameBoardManager.Instance.getItemUnderPosition (x, y,false);
		if (SuperHitManager.Instance.ActiveHit != null)
						return null;
		if (item == this.prevSelectedItem || item == null || item.isMoving)
						return null;
		this.prevSelectedItem = item;
		Item selectedItem=null;
		// While closed, touching the last item reopens the loop by clearing the closing point and
		// appends nothing. A fresh same-type neighbour of the last item reopens the loop and falls
		// through to normal extension.
		if(this.ChainClosed){ 
			//check return last
			if(item == this.chainItems[this.chainItems.Count-1]){
				this.arrowLine.clearPoints(this.chainItems.Count,false);
				this.ChainClosed=false;
				return selectedItem;
			}else if(!item.selected && item.nearItem(this.chainItems[this.chainItems.Count-1]) && this.checkType(item)){
				this.arrowLine.clearPoints(this.chainItems.Count,false);
				this.ChainClosed=false;
			}
		}
		if (this.chainItems.Count == 0) {
			item.selectItem(false,false);
			return item;
		}else{
			// Scans backwards, so an item next to several chain items attaches after the latest
			// one. For A,B,C and a new X beside A only, i reaches 0, B and C are unselected and
			// removed, and X is appended after A.
			for (int i = this.chainItems.Count-1; i >=0; i--) {
				if(!item.selected && this.checkType(item) && item.nearItem(this.chainItems[i])){
					item.selectItem(false,false);
					if(i<this.chainItems.Count-1){
						this.removeFromIndex(i+1,true);	
					}
					selectedItem=item;
					this.ChainClosed=false;
					break;
				}else if(item==this.chainItems[i] && i<this.chainItems.Count-1){
					if(i==0 && this.chainItems.Count>2
					   && this.chainItems[0].nearItem(this.chainItems[this.chainItems.Count-1])){
						this.ChainClosed=true;
						this.arrowLine.addPoint(item.position,false);
					}else{
						this.removeFromIndex(i,false);
						selectedItem=item;
						this.ChainClosed=false;
					}
					break;
				}
			}
		}		
		
		return selectedItem;
	}
	public void updateChainItemCoef(int coef){
		foreach(Item item in chainItems){
			item.updateChainItemCoef(coef);
		}
	}	

	public bool checkType( Item item){
		// Relies on a non-empty chain, which selectItem guarantees wherever it calls this.
		return item.checkType(this.chainItems [0].type);
	}
	
	/// <summary>
	/// Cuts the chain to its first index items. Items before index re-join, with index 0 retaking
	/// the arrow colour. Items from index on are unselected, except the one at index when
	/// unselectFirst is false. Removal goes through a separate list so the scan isn't disturbed.
	/// </summary>
	private void removeFromIndex(int index, bool unselectFirst){
		this.arrowLine.clearPoints(index,false);
		List<Item> itemsToRemove = new List<Item> ();
		for (int i = 0; i < index; i++) {
			joinChain(this.chainItems[i],i==0);
		}
		for (int i = index; i < this.chainItems.Count; i++) {
			if(i>index || unselectFirst)
			   this.chainItems[i].unSelectItem(false);			
			itemsToRemove.Add(this.chainItems[i]);
		}
		for (int i = 0; i < itemsToRemove.Count; i++) {
			this.chainItems.Remove(itemsToRemove[i]);
		}
	}
	public int CountItems{
		get{ return this.chainItems.Count;}
	}
	
	/// <summary>
	/// Kept apart from chainItems so tutorial drawing never changes the real chain.
	/// </summary>
	private List<Item> tutorialItems = new List<Item>();
	private bool tutorialClosed=false;
	public void addTutorialPoint( Vector2 point ){
		Item item = GameBoardManager.Instance.getItemUnderPosition ((int)point.x, (int)point.y, false);
		if (item != null) {
			bool added=false;
			if(!this.tutorialItems.Contains(item)){
				this.tutorialItems.Add(item);
				added=true;
			}else if(!this.tutorialClosed && this.tutorialItems.Count>2 && this.tutorialItems[0]==item){
				this.tutorialClosed=true;
				added=true;
			}
			if(added)
				this.arrowLine.addPoint(item.position,true);
		} 
	}
	public void clearTutorialLine(){
		this.tutorialItems.Clear ();
		this.tutorialClosed=false;
		this.arrowLine.clearPoints (0, true);
	}
}
