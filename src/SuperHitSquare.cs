/*
 * Square super hit: during a board pass it chains each item that nearItem reports as near the
 * touched item.
 */
using UnityEngine;

public class SuperHitSquare : TSuperHit {

	public SuperHitSquare(SuperHitType pSuperHitType) : base(pSuperHitType) { }

	protected override bool onAddItem(Item item, ChainItems chainItems)
	{
		if( item != null && this.item != null && item.nearItem(this.item) )
		{
			return (addItemType(item, chainItems));
		}
		return false;
	}
}
