using UnityEngine;

public class SuperHitColors : SuperHitColor {

	public SuperHitColors(SuperHitType pSuperHitType) : base(pSuperHitType) { }

	protected override void preUpdateBoard(Item[,] items, int rows, int columns)
	{
		// The pieces around the targeted one take its colour first; then, as SuperHitColor, every
		// piece of that colour joins the chain.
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
}
