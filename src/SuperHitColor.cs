using UnityEngine;

public class SuperHitColor : TSuperHit {

	public SuperHitColor(SuperHitType pSuperHitType) : base(pSuperHitType) { }

	protected override bool onAddItem(Item item, ChainItems chainItems)
	{
		// Every piece of the targeted piece's colour joins the chain.
		if( item != null && this.item != null && item.checkType(this.item.type) )
		{
			return (addItemType(item, chainItems));
		}
		return false;
	}
}
