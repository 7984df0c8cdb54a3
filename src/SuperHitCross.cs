using UnityEngine;

public class SuperHitCross : TSuperHit {

	public SuperHitCross(SuperHitType pSuperHitType) : base(pSuperHitType) { }

	protected override bool onAddItem(Item item, ChainItems chainItems)
	{
		// The targeted piece's whole row and column join the chain.
		if( item != null && this.item != null && (item.row == this.item.row || item.column == this.item.column) )
		{
			return (addItemType(item, chainItems));
		}
		return false;
	}
}
