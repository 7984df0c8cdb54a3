using UnityEngine;

public class SuperHitColors : TSuperHit {

	public SuperHitColors(SuperHitType pSuperHitType) : base(pSuperHitType) { }

	protected override void preUpdateBoard(Item[,] items, int rows, int columns)
	{
		// The pieces around the targeted one take its colour first...
		if( this.item == null ) return;
		for( int r = 0; r < rows; r++ )
		{
			for( int c = 0; c < columns; c++ )
			{
				if( items[r, c].nearItem(this.item) && !items[r, c].checkType(this.item.type) )
				{
					updateItemType(items[r, c], this.item.type);
				}
			}
		}
	}

	protected override bool onAddItem(Item item, ChainItems chainItems)
	{
		// ...then every piece of that colour joins the chain.
		if( item != null && this.item != null && item.checkType(this.item.type) )
		{
			return (addItemType(item, chainItems));
		}
		return false;
	}
}
