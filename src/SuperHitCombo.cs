using UnityEngine;

public class SuperHitCombo : TSuperHit {

	public SuperHitCombo(SuperHitType pSuperHitType) : base(pSuperHitType) { }

	protected override bool onAddItem(Item item, ChainItems chainItems)
	{
		// Square and Cross together: the pieces around the targeted one and its row and column.
		if( item != null && this.item != null
			&& (item.nearItem(this.item) || item.row == this.item.row || item.column == this.item.column) )
		{
			return (addItemType(item, chainItems));
		}
		return false;
	}
}
