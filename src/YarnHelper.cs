using UnityEngine;

public class YarnHelper : MonoBehaviour {
    public GameObject DestroyPS;
    public SoundEnum createSound;
    public SoundEnum destroySound;
    /// <summary>
    /// Set in OnApplicationQuit, which Unity calls before destroying objects on exit, so OnDestroy
    /// can skip its effects.
    /// </summary>
    protected bool isAppExiting;

    void Start() {
        SoundManager.instance.PlaySound(createSound, gameObject);
    }

    protected virtual void OnApplicationQuit()
    {
        isAppExiting = true;
    }

    void OnDestroy() {
        // Make sure sound and PS don't get called when quiting App (or we get error 'sharing vio')
        if (isAppExiting)
            return;

        SoundManager.instance.PlaySound(destroySound, transform.position);
        Instantiate(DestroyPS, transform.position, Quaternion.identity);
    }
}
