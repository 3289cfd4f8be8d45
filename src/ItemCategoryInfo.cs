/*
 * Stores four weights for one item category, both as separate properties and as a four-element
 * array.
 */
using UnityEngine;

public class ItemCategoryInfo 
{
	public ItemCategoryInfo(ItemCategory itemCategory, float weightFirst, float weightSecond, float weightThird, float weightFourth){
		this.itemCategory = itemCategory;
		this.weightFirst = weightFirst;
		this.weightSecond = weightSecond;
		this.weightThird = weightThird;
		this.weightFourth = weightFourth;
		// The array keeps the argument order, so weights[0] equals weightFirst and weights[3]
		// equals weightFourth.
		weights = new float[4]{weightFirst, weightSecond, weightThird, weightFourth};
	}
	
	public ItemCategory itemCategory { get; private set; }
	public float[] weights { get; private set; }
	public float weightFirst { get; private set; }
	public float weightSecond { get; private set; }
	public float weightThird { get; private set; }
	public float weightFourth { get; private set; }
}
