using UnityEngine;

public class AlienLazerWeaponScript : WeaponScript
{
  public float speed = 45.0f;
  public float rotationSpeed = 180.0f;
  public float launchUpVelocity = 30.0f;
  public float gravity = 20.0f;
  public AudioClip creationSound;
  protected float currentAngle = 0.0f;
  protected float verticalVelocity = 0.0f;
  protected AudioSource flyingSource;
  protected AudioSource throwingSource;
  
  protected override void Start()
  {
    base.Start();
    if(uLink.Network.isClient && creationSound != null)
    {
      SoundManager.instance.PlaySound(creationSound, gameObject);
    }
    // Spawn point is shifted 2.5 right and 1 up from where the weapon was instantiated.
    transform.position += Vector3.right*2.5f + Vector3.up;
    currentAngle = transform.rotation.eulerAngles.z;
    verticalVelocity = launchUpVelocity;
  }

  protected override void Update()
  {
    base.Update();

    //basic movement not based on physics
    verticalVelocity -= gravity * Time.deltaTime;
    
    // The shot follows an arc. With launchUpVelocity 30 and gravity 20 it rises for 1.5 s and
    // climbs 22.5 units, then falls. X always moves by +speed, whichever way the sender faces.
    Vector3 newLocus = transform.position;
    newLocus.x += speed * Time.deltaTime;
    newLocus.y += verticalVelocity * Time.deltaTime;
    transform.position = newLocus;
    
    currentAngle += rotationSpeed * Time.deltaTime;
    transform.rotation = Quaternion.AngleAxis(currentAngle, Vector3.back);

  }

  //this implements OnTriggerEnter from the base class, but the script is totally different.
  protected override void OnTriggerEnter(Collider iCollider) 
  {//since this is the base trigger function, know what to do from tag
    // Only non-client instances resolve hits, so clients never attack or destroy from here.
    if(uLink.Network.isClient)  return;
    // Item boxes are passed through, and tags not listed below are ignored as well.
    if(iCollider.gameObject.tag == "ItemBox")
    {
      return;
    }
    if(iCollider.gameObject.tag == "Player")
    {
      AttackPlayer(iCollider.gameObject);//at the end the attack player will call "DestroyThisWeapon"
    }
    //if you hit some stageground, poof!
    else if(iCollider.gameObject.tag == "StageGround")
    {
      DestroyThisWeapon();
    }
    else if(iCollider.gameObject.tag == "Hazard")
    {
      DestroyThisWeapon();
    }
  }

}
