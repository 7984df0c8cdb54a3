using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board: rows x columns pieces (Orthello sprites under gameBoardItems, whose position is the
/// board's centre), the touch that draws a chain, the refill after a drop, super hits on the board
/// and the ad banner heights the layout leaves free.
/// </summary>
public class GameBoardManager : MonoBehaviour
{
	private static GameBoardManager instance = null;
	public static GameBoardManager Instance { get { return instance; } }

	public OTObject gameBoardItems;
	public int rows = 7;
	public int columns = 7;
	public float moveTime = 0.3f;

	private Item[,] items = null;
	private bool itemsDisabled = false;
	private int movingCoroutines = 0;
	private bool touching = false;
	private int adHeight = 0;

	void Awake()
	{
		instance = this;
	}

	public Item[,] Items { get { return items; } }
	public int CellSize { get { return UI.width / columns; } }
	public static int HalfBoard { get { return instance.CellSize * instance.rows / 2; } }
	public bool IsMovingItems { get { return movingCoroutines > 0; } }
	public bool ItemsDisabled { get { return itemsDisabled; } }

	// Ads: the board sits half the banner higher, between the panels.
	public int AdHeight {
		get { return adHeight; }
		set {
			if (value == adHeight)
				return;
			adHeight = value;
			if (gameBoardItems != null)
				gameBoardItems.position = new Vector2(gameBoardItems.position.x, AdHalfHeight);
			if (UIDialogsManager.Instance != null)
				UIDialogsManager.Instance.updateLayout();
		}
	}
	public int AdHalfHeight { get { return adHeight / 2; } }
	public int AdForDialogHeight { get { return AdHalfHeight; } }

	// Row 0 is the top row; pixels from the board's centre, y up.
	public Vector2 cellPosition(int row, int column)
	{
		return new Vector2((column - (columns - 1) / 2f) * CellSize, ((rows - 1) / 2f - row) * CellSize);
	}

	public Vector2 toScreen(Vector2 boardPosition)
	{
		return new Vector2(Screen.width / 2f, Screen.height / 2f) + gameBoardItems.worldPosition + boardPosition;
	}

	/// <summary>
	/// The piece under a screen point (origin bottom-left). A drag (fullCell false) takes only
	/// points within 40% of a cell from the piece's centre, so a diagonal skips the side pieces.
	/// </summary>
	public Item getItemUnderPosition(int x, int y, bool fullCell)
	{
		if (items == null)
			return null;
		Vector2 p = new Vector2(x, y) - toScreen(Vector2.zero);
		int column = Mathf.RoundToInt(p.x / CellSize + (columns - 1) / 2f);
		int row = Mathf.RoundToInt((rows - 1) / 2f - p.y / CellSize);
		if (row < 0 || row >= rows || column < 0 || column >= columns)
			return null;
		if (!fullCell && Vector2.Distance(p, cellPosition(row, column)) > 0.4f * CellSize)
			return null;
		return items[row, column];
	}

	public void onTouchGameBoard(bool start)
	{
		if (start && !touching && Input.touchCount > 0)
			StartCoroutine(followTouch());
	}

	// Adds the pieces under the touch to the chain until it is released, then drops the chain
	// (or aims the active super hit).
	private IEnumerator followTouch()
	{
		touching = true;
		Vector2 pos = Vector2.zero;
		while (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			pos = touch.position;
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				break;
			ChainItems.Instance.addItemToChain((int)pos.x, (int)pos.y);
			yield return null;
		}
		touching = false;
		if (SuperHitManager.Instance.ActiveHit != null)
			SuperHitManager.Instance.boardTouchEnd((int)pos.x, (int)pos.y);
		else
			ChainItems.Instance.dropChain();
	}

	private ItemType randomType()
	{
		return (ItemType)Random.Range(0, (int)ItemType.MaxItemType);
	}

	// A fresh random board for a new round, back in its place.
	public void newBoard()
	{
		clearItems(true);
		items = new Item[rows, columns];
		itemsDisabled = false;
		gameBoardItems.position = new Vector2(0, AdHalfHeight);
		for (int r = 0; r < rows; r++)
			for (int c = 0; c < columns; c++)
				items[r, c] = new Item(randomType(), r, c);
	}

	// Pieces take the sprites of the current theme.
	public void updateTheme()
	{
		foreach (Item item in allItems())
			item.createSprite();
	}

	private IEnumerable<Item> allItems()
	{
		if (items == null)
			yield break;
		foreach (Item item in items)
			if (item != null)
				yield return item;
	}

	public void clearItems(bool instant = false)
	{
		foreach (Item item in allItems())
			item.clearItem(instant);
		if (items != null)
			System.Array.Clear(items, 0, items.Length);
	}

	public bool createAndAddItem(int row, int column, ItemType type)
	{
		if (items[row, column] != null)
			items[row, column].clearItem(true);
		items[row, column] = new Item(type, row, column);
		return true;
	}

	// Leaves a hole for moveNewItems.
	public void removeItem(Item item)
	{
		if (items[item.row, item.column] == item)
			items[item.row, item.column] = null;
	}

	public void setDisableItems(bool disable)
	{
		itemsDisabled = disable;
		foreach (Item item in allItems())
			item.updateDepth();
	}

	public void selectItems(bool select, bool instant, float scale)
	{
		foreach (Item item in allItems()) {
			if (select)
				item.selectItem(instant, true, scale);
			else
				item.unSelectItem(instant);
		}
	}

	/// <summary>
	/// Pieces above the holes fall down and new random pieces come in from above the board; the
	/// board is whole again at once, the coroutine lasts while they move.
	/// </summary>
	public IEnumerator moveNewItems(int count, bool superHit)
	{
		// Nothing removed (e.g. the board was cleared under the chain): nothing to fill.
		if (count == 0)
			yield break;
		movingCoroutines++;
		for (int c = 0; c < columns; c++) {
			int free = rows - 1;
			for (int r = rows - 1; r >= 0; r--) {
				Item item = items[r, c];
				if (item == null)
					continue;
				if (r != free) {
					items[r, c] = null;
					items[free, c] = item;
					item.row = free;
					item.moveToCell(moveTime);
				}
				free--;
			}
			for (int r = free; r >= 0; r--) {
				Item item = new Item(randomType(), r, c);
				items[r, c] = item;
				item.sprite.position = cellPosition(r - free - 1, c);
				item.moveToCell(moveTime);
			}
		}
		bool moving = true;
		while (moving) {
			moving = false;
			foreach (Item item in allItems())
				moving |= item.isMoving;
			if (moving)
				yield return null;
		}
		movingCoroutines--;
	}

	/// <summary>
	/// Runs the hit over the board; the pieces it added are dropped as a super-hit chain.
	/// </summary>
	public bool superHit(TSuperHit hit)
	{
		if (items == null || items[0, 0] == null)
			return false;
		bool updateItems = false;
		bool dirty = hit.updateBoard(items, rows, columns, ChainItems.Instance, ref updateItems);
		hit.updateChain(ChainItems.Instance);
		if (dirty)
			ChainItems.Instance.dropChain(true);
		return dirty || updateItems;
	}
}
