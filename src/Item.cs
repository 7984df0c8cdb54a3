using UnityEngine;

/// <summary>
/// One board piece: its colour, cell and Orthello sprite (under the board's gameBoardItems),
/// chain selection state and the score it gives when removed.
/// </summary>
public class Item
{
	public const float SELECTSCALE = 1.2f;
	public const float ITEMFILL = 0.9f;	// part of the cell the piece covers

	// Indexed by ItemType.
	private static Color[] lineColors = {
		Definitions.COLORBLUE, Definitions.COLORYELLOW, new Color(0.9f, 0.2f, 0.2f),
		new Color(0.85f, 0.25f, 0.85f), new Color(0.3f, 0.8f, 0.3f)
	};

	public ItemType type;
	public int row, column;
	public int points = 10;
	public bool selected = false;
	public bool isMoving = false;
	public OTSprite sprite = null;
	private int chainCoef = 1;
	private Vector2 baseSize;
	private OTTweenX sizeTween, moveTween;

	public Item(ItemType pType, int pRow, int pColumn)
	{
		type = pType;
		row = pRow;
		column = pColumn;
		createSprite();
	}

	// (Re)creates the sprite from the current theme's prototype, in its cell.
	public void createSprite()
	{
		if (sprite != null) {
			stopTweens();
			isMoving = false;
			OT.DestroyObject(sprite);
		}
		sprite = newSprite();
		float cell = GameBoardManager.Instance.CellSize * ITEMFILL;
		baseSize = sprite.size * (cell / Mathf.Max(sprite.size.x, sprite.size.y));
		sprite.size = selected ? baseSize * SELECTSCALE : baseSize;
		updateDepth();
	}

	private OTSprite newSprite()
	{
		OTSprite s = OT.CreateObject(Definitions.getPrototypeID(type, Definitions.MAXITEMLEVEL, UIManager.Instance.Theme)).GetComponent<OTSprite>();
		s.otTransform.parent = GameBoardManager.Instance.gameBoardItems.otTransform;
		s.position = position;
		return s;
	}

	public Vector2 position { get { return GameBoardManager.Instance.cellPosition(row, column); } }
	public Color lineColor { get { return lineColors[(int)type]; } }
	public int SortingOrder { get { return row * GameBoardManager.Instance.columns + column; } }

	// The eight neighbours, and the piece itself (so SuperHitSquare takes the whole 3x3).
	public bool nearItem(Item item)
	{
		return item != null && Mathf.Abs(item.row - row) <= 1 && Mathf.Abs(item.column - column) <= 1;
	}

	public bool checkType(ItemType itemType)
	{
		return type == itemType;
	}

	// aim: the whole board is shown as a super hit's target; the pieces are not chain-selected.
	public void selectItem(bool instant, bool aim, float scale = SELECTSCALE)
	{
		if (!aim)
			selected = true;
		resize(baseSize * scale, instant);
		updateDepth();
	}

	public void unSelectItem(bool instant)
	{
		selected = false;
		chainCoef = 1;
		resize(baseSize, instant);
		updateDepth();
	}

	private void resize(Vector2 size, bool instant)
	{
		if (sprite == null || (sprite.size == size && (sizeTween == null || !sizeTween.isRunning)))
			return;
		if (sizeTween != null)
			sizeTween.Stop(false);
		if (instant)
			sprite.size = size;
		else
			sizeTween = new OTTweenX(sprite, 0.1f, OTEasing.Linear).Tween(OTTweenX.TweenType.Size, size);
	}

	// Chain pieces and the whole board while no chain is drawn sit in front of the chain fade;
	// falling pieces in front of all.
	public void updateDepth()
	{
		if (sprite == null)
			return;
		if (isMoving)
			sprite.depth = Definitions.ITEMFLYDEPTH;
		else
			sprite.depth = (selected || !GameBoardManager.Instance.ItemsDisabled) ? Definitions.ITEMDEPTH : Definitions.ITEMDISABLEDEPTH;
	}

	public void addToChain()
	{
		chainCoef = 1;
	}

	public void updateChain()
	{
		updateDepth();
	}

	public void updateChainItemCoef(int coef)
	{
		chainCoef = coef;
	}

	public bool tryRemoveItem()
	{
		return !isMoving && sprite != null;
	}

	// Scores the piece and leaves a hole for moveNewItems.
	public void removeItem()
	{
		GameManager.Instance.ScoreRound += points * chainCoef;
		GameBoardManager.Instance.removeItem(this);
		clearItem(false);
	}

	public void clearItem(bool instant)
	{
		selected = false;
		isMoving = false;
		if (sprite == null)
			return;
		stopTweens();
		OTSprite s = sprite;
		sprite = null;
		if (instant) {
			OT.DestroyObject(s);
			return;
		}
		new OTTweenX(s, 0.2f, OTEasing.Linear).Tween(OTTweenX.TweenType.Alpha, 0f).Tween(OTTweenX.TweenType.Size, Vector2.zero)
			.onTweenFinish = delegate { OT.DestroyObject(s); };
	}

	// A burst where the piece was hit: a copy that grows and fades out.
	public void superHit()
	{
		OTSprite burst = newSprite();
		burst.size = baseSize;
		burst.depth = Definitions.ITEMFLYDEPTH;
		new OTTweenX(burst, 0.3f, OTEasing.Linear).Tween(OTTweenX.TweenType.Alpha, 0f).Tween(OTTweenX.TweenType.Size, baseSize * 1.5f)
			.onTweenFinish = delegate { OT.DestroyObject(burst); };
	}

	// Falls from where its sprite is to its (new) cell.
	public void moveToCell(float duration)
	{
		if (moveTween != null)
			moveTween.Stop(false);
		isMoving = true;
		updateDepth();
		moveTween = new OTTweenX(sprite, duration, OTEasing.Linear).Tween(OTTweenX.TweenType.Position, position);
		moveTween.onTweenFinish = delegate {
			isMoving = false;
			updateDepth();
		};
	}

	private void stopTweens()
	{
		if (sizeTween != null)
			sizeTween.Stop(true);
		if (moveTween != null)
			moveTween.Stop(true);
	}

	public Vector2 ScreenPosition { get { return GameBoardManager.Instance.toScreen(position); } }
}
