using UnityEngine;

public class ClothsAccessory : AccessoryLWF
{
    public ClothID clothID;

    /// <summary>
    /// After the base Awake, points the sprite at the shared clothes animation and a texture folder
    /// named after the clothID enum value.
    /// </summary>
    protected override void Awake() 
    {
        base.Awake();
        sprite.animationBytesPath = "LWFSprites/AccessoriesClothes/AccessoryClothLWF";
        sprite.animationTextureFolder = "LWFSprites/AccessoriesClothes/"+clothID+"/";

    }
}
