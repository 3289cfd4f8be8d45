/*
 * Loops a scale animation on its object for as long as the object is active: three quick pulses,
 * then a pause.
 */
using UnityEngine;
using System.Collections;

public class PulsateSpriteScript : MonoBehaviour 
{
    void Start()
    {
        StartPulsateHotIcon();
    }

    private void StartPulsateHotIcon()
    {
        // Starting the coroutine by name lets StopCoroutine stop it by the same name. Stopping it
        // first ensures only one loop runs.
        StopCoroutine("PulsateHotIconHelper");
        StartCoroutine("PulsateHotIconHelper");
    }

    private void StopPulsateHotIcon()
    {
        StopCoroutine("PulsateHotIconHelper");
    }

    IEnumerator PulsateHotIconHelper()
    {
        Vector3 SCALE_UP = new Vector3(1.1f, 1.1f, 1.1f);
        Vector3 SCALE_DOWN = new Vector3(0.93f, 0.93f, 0.93f);
        Vector3 SCALE_ORIGINAL = new Vector3(1f, 1f, 1f);
        
        float DUR_UP = 0.25f;
        float DUR_DOWN = 0.06f;
        float DUR_ORIGINAL = 0.01f;
        float WAIT_NEXT_OSCIL = 0.4f;
        int OSCIL = 3;

        // Each cycle runs three pulses: scale to 1.1 over 0.25 s, to 0.93 over 0.06 s, then back
        // to 1 over 0.01 s. After the pulses it waits 0.4 s, so one cycle takes about 3 × 0.32 +
        // 0.4 = 1.36 s. The loop never ends by itself; it stops only through StopCoroutine or when
        // the object is deactivated or destroyed.
        while (true)
        {
            for (int i = 0; i < OSCIL; i++)
            {
                GHTool.ScaleTo(gameObject, SCALE_UP, DUR_UP);
                GHTool.ScaleTo(gameObject, SCALE_UP, DUR_UP);
                GHTool.ScaleTo(gameObject, SCALE_UP, DUR_UP);
                
                yield return new WaitForSeconds(DUR_UP);

                GHTool.ScaleTo(gameObject, SCALE_DOWN, DUR_DOWN);
                GHTool.ScaleTo(gameObject, SCALE_DOWN, DUR_DOWN);
                GHTool.ScaleTo(gameObject, SCALE_DOWN, DUR_DOWN);
                
                yield return new WaitForSeconds(DUR_DOWN);
                
                GHTool.ScaleTo(gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
                GHTool.ScaleTo(gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
                GHTool.ScaleTo(gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
                
                yield return new WaitForSeconds(DUR_ORIGINAL);
            }

            yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
        }
    }
}
