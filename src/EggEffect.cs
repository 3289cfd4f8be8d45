/*
 * Grows every child sprite from zero scale as an egg image, swaps them all to the splat sprite at
 * scale 40, then removes the object after effectTime more seconds.
 */
using UnityEngine;

public class EggEffect : MonoBehaviour 
{
	public float speed = 40;
	public float effectTime = 5;

	tk2dSprite[] eggs;
	int eggSpriteID;
	int splatSpriteID;

	float scale;

	void Start () 
	{
		eggs = GetComponentsInChildren<tk2dSprite> ();
		// The splat sprite is whatever the first child shows before all are switched to "Egg", so
		// at least one child sprite is required.
		splatSpriteID = eggs[0].spriteId;
		eggSpriteID = eggs[0].GetSpriteIdByName("Egg");

		foreach (tk2dSprite egg in eggs) 
		{
			egg.spriteId = eggSpriteID;
			egg.scale = Vector3.zero;
			egg.gameObject.transform.rotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward) ;

		}
	}

	void Update () 
	{
		if(scale < 40)
		{
			// With the default speed of 40 the growing phase lasts about one second.
			scale += speed * Time.deltaTime;
			Vector3 tempScale = new Vector3(scale, scale, scale);

			foreach (tk2dSprite egg in eggs) 
			{
				egg.scale = tempScale;
			}

			if(scale >= 40)
			{
				foreach (tk2dSprite egg in eggs) 
				{
					egg.spriteId = splatSpriteID;
				}
			}
		}
		else
		{
			effectTime -= Time.deltaTime;

			if(effectTime <= 0)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
