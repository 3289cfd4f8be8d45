/*
 * Runs the on-screen mount button: a press asks ClientLogic to use the mount, and the icon greys
 * out when it can't be used. MoveMountButtonIn slides the button in and starts a coroutine that
 * steps through a timed effect: the glows fade in, the background spins with particles, and the
 * button glow fades out. The coroutine only sets flags and timers, and Update turns them into
 * alpha and rotation each frame. Both fades share fadeTimer and fadeTime, which works because the
 * coroutine runs them one after the other.
 */
using System.Collections;
using UnityEngine;
public class MountButtonScript : MonoBehaviour
{
	public tk2dButton mountButton;
	public tk2dSprite iconSprite;

	public GameObject mountButtonBackgroundGO;
	public tk2dSprite mountBarGlowSprite;
	public tk2dSprite mountButtonGlowSprite;

	private bool fadeInGlowies;
	private bool fadeOutBorder;
	private float fadeTime;
    private float fadeTimer;

    private bool rotateBG;
    private float rotationSpeed = 720;

	private void Start()
	{
		mountButton.viewCamera = MenuHandler.instance.HUDCamera;
		mountButton.ButtonDownEvent += MountPressedDownHandler;

		mountBarGlowSprite.color = Vector4.zero;
		mountButtonGlowSprite.color = Vector4.zero;
	}

	private void Update()
	{
        // In test mode, the Q and W keys trigger the in and out moves without gameplay.
        if (GameModel.isTestMode) {
            if (Input.GetKeyDown(KeyCode.Q)) {
				MoveMountButtonIn();
            }
            if (Input.GetKeyDown(KeyCode.W)) {
				MoveMountButtonOut();
            }
        }

		if (fadeInGlowies)
		{
			fadeTimer += Time.deltaTime;
			Color color = Color.white;
			// Alpha rises from 0 toward 1 over fadeTime. The flag clears on the first frame the
			// timer passes fadeTime.
			color.a = fadeTimer / fadeTime;
			mountBarGlowSprite.color = color;
			mountButtonGlowSprite.color = color;
			if (fadeTimer > fadeTime) {
				fadeInGlowies = false;
			}
		}
		if (fadeOutBorder)
		{
			// The coroutine preloads fadeTimer with the duration, so alpha falls from 1 toward 0
			// over the same span.
			fadeTimer -= Time.deltaTime;
			Color color = Color.white;
			color.a = fadeTimer / fadeTime;
			mountButtonGlowSprite.color = color;
			if (fadeTimer < 0) {
				fadeOutBorder = false;
			}
		}

		if (rotateBG)
		{
			Vector3 currentAngles = mountButtonBackgroundGO.transform.localRotation.eulerAngles;
			// At 720 degrees per second, the background makes two full turns each second.
			currentAngles.z += rotationSpeed * Time.deltaTime;
			mountButtonBackgroundGO.transform.localRotation = Quaternion.Euler(currentAngles);
		}
	}

	public void MoveMountButtonIn()
	{
		GHTool.MoveIn(gameObject);
		// The duration set on UILocationInfo also paces every stage of the glow sequence.
		StartCoroutine(MountButtonInAnimation(GetComponent<UILocationInfo>().animDuration));
	}

	public void MoveMountButtonOut()
	{
		GHTool.MoveOut(gameObject);

        // The glows are hidden at once, whatever stage the in-animation has reached.
        mountBarGlowSprite.color = Vector4.zero;
		mountButtonGlowSprite.color = Vector4.zero;
	}

	protected IEnumerator MountButtonInAnimation(float inTime)
	{
		fadeTimer = 0;
        fadeTime = inTime;
		fadeInGlowies = true;

		// With inTime 0.4, the glows fade in from 0 to 0.4 s, spinning starts at 0.4 s, the border
		// fades from 0.6 to 1.0 s, and everything stops at 1.2 s.
		yield return new WaitForSeconds(inTime);

		rotateBG = true;
		mountButtonBackgroundGO.GetComponentInChildren<ParticleSystem>().Play();

		yield return new WaitForSeconds(inTime * 0.5f);

		fadeOutBorder = true;
		fadeTimer = inTime;
		fadeTime = fadeTimer;

		yield return new WaitForSeconds(inTime * 1.5f);

		mountButtonBackgroundGO.GetComponentInChildren<ParticleSystem>().Stop();
		rotateBG = false;
		// The rotation is reset so the next run starts from an upright background.
		mountButtonBackgroundGO.transform.localRotation = Quaternion.identity;
	}

	public void ToggleButtonUseState(bool isUseable)
	{
		if (isUseable)
		{
			iconSprite.color = Color.white;
		}
		else
		{
			Color c = Color.gray;
			// An unusable button shows its icon in grey at half opacity.
			c.a = 0.5f;
			iconSprite.color = c;
		}
	}

	public void MountPressedDownHandler(tk2dButton iButton)
	{
		ClientLogic.instance.MakeCharacterUseMount();
	}
}
