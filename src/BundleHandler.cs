/*
 * Downloads and caches stage asset bundles and loads individual stage prefabs from them. Awake
 * builds the per-stage bundle URL and checks Unity's cache to see whether every bundled stage is
 * already stored. DownloadAllStageBundles drives a coroutine that fetches each missing bundle in
 * turn through LoadStageAssetBundle, shows percentage progress on a loading panel, and then checks
 * the cache again. LoadStageFromBundle loads a single stage prefab into resultStage, and
 * GetResultStage then takes it. The four hashtables are keyed by StageID and are shared by all
 * these coroutines.
 */
using UnityEngine;
using System.Collections;

public class BundleHandler : MonoBehaviour 
{
    static BundleHandler sharedInstance;

    /// <summary>
    /// A stage counts as bundled only if it has an entry here, and the version map must then also
    /// hold an int for it, or the casts below fail.
    /// </summary>
    Hashtable stageBundleURLMap = new Hashtable();
    Hashtable stageCachedBundles = new Hashtable();
    /// <summary>
    /// Holds the stages whose download is in progress. While it is non-empty,
    /// DownloadAllStageBundles refuses to start another run.
    /// </summary>
    Hashtable stageLoadingBundles = new Hashtable();
    Hashtable stageBundleVersionMap = new Hashtable();
    /// <summary>
    /// Starts true and is set to false only when Awake finds a bundled stage whose version is not
    /// cached, so with no bundled stages nothing is ever downloaded.
    /// </summary>
    bool hasLoadedAllStages = true;
    int stagesToLoad;
    /// <summary>
    /// Fraction from 0 to 1 of the missing stages that have finished downloading. Each stage adds
    /// 1/stagesToLoad.
    /// </summary>
    float stageloadPercentage;
    PanelScript panelScript;
    bool cancelButtonPressed;
    GameObject resultStage;
    public static BundleHandler instance
    {
        get
        {
            return sharedInstance;
        }
    }

    void InitStageBundleMaps()
    {
    }

    void Awake()
    {
        sharedInstance = this;

        InitStageBundleMaps();

        foreach (StageID stageID in System.Enum.GetValues(typeof(StageID)))
        {
            if (IsStageBundled(stageID))
            {
                int bundleVersion = (int)stageBundleVersionMap[stageID];
                // The version number appears both in the URL path and as the cache version, so
                // raising a stage's version gives a new URL and makes the cache check fail until
                // that version is downloaded.
                string bundleURL = GHConst.BUNDLE_SERVER_URL + GHConst.BUNDLE_STAGES + GHConst.BUNDLE_PLATFORM + bundleVersion + "/" + (string)stageBundleURLMap[stageID];
                if (Caching.IsVersionCached(bundleURL, bundleVersion) == true)
                {
                    stageCachedBundles[stageID] = true;
                }
                else
                    hasLoadedAllStages = false;
            }
        }
    }

    public PanelScript CreateLoadingScreen()
    {
        return MenuHandler.CreateDownloadStagePanel();
    }

    protected void CancelButtonHandler(PanelScript iPanelScript)
    {
        cancelButtonPressed = true;
    }

    public bool IsStageBundled(StageID iStageID)
    {
        return stageBundleURLMap.ContainsKey(iStageID);
    }

    public bool IsBundleCached(StageID stageID)
    {
        return IsStageBundled(stageID) && stageCachedBundles.ContainsKey(stageID);
    }

    public bool NeedToDownloadStages()
    {
        // Players in the Bronze1 league never get the download, even when stages are missing.
        if (GameModel.instance.playerModel.league == LeagueID.Bronze1)
            return false;
        if (hasLoadedAllStages == true)
            return false; // No reason to reload anything.
        return true;
    }

    public void DownloadAllStageBundles()
    {
        if (NeedToDownloadStages() == false)
            return;
        if (stageLoadingBundles.Count > 0)
        {
            MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(92), // Already loading stages, please wait
                                        LocalizationModel.GetLocalizedString(93));
            return;
        }
        panelScript = CreateLoadingScreen();
        // The coroutine is started by name so that this string-based StopCoroutine can end an
        // earlier run before the new one begins.
        StopCoroutine("DownloadAllStageBundlesEnum");
        StartCoroutine("DownloadAllStageBundlesEnum");
    }


    IEnumerator DownloadAllStageBundlesEnum()
    {
        // The missing stages are counted before any download starts, so the progress divisor stays
        // fixed for the whole run.
        stagesToLoad = 0;
        stageloadPercentage = 0;

        foreach (StageID stageID in System.Enum.GetValues(typeof(StageID)))
        {
            if (IsStageBundled(stageID) && !IsBundleCached(stageID))
                stagesToLoad++;
        }

        foreach (StageID stageID in System.Enum.GetValues(typeof(StageID)))
        {
            // The flag is cleared before each stage, so a cancel only takes effect while the
            // current stage is loading. LoadStageAssetBundle returns early, and the run stops here
            // and clears the whole loading set.
            cancelButtonPressed = false;

            if (IsStageBundled(stageID) && !IsBundleCached(stageID))
                yield return StartCoroutine(LoadStageAssetBundle(stageID));

            if (cancelButtonPressed == true)
            {
                stageLoadingBundles.Clear();
                yield break;
            }
        }

        // Check if we are done.
        foreach (StageID stageID in System.Enum.GetValues(typeof(StageID)))
        {

            // Every bundled stage is checked against the cache again, not just the ones downloaded
            // in this run. The first one that is still missing closes the panel, shows a failure
            // alert and ends the run with hasLoadedAllStages left false.
            if (IsStageBundled(stageID) == true)
            {
                int bundleVersion = (int)stageBundleVersionMap[stageID];
                string bundleURL = GHConst.BUNDLE_SERVER_URL + GHConst.BUNDLE_STAGES + GHConst.BUNDLE_PLATFORM + bundleVersion + "/" + (string)stageBundleURLMap[stageID];
                if (Caching.IsVersionCached(bundleURL, bundleVersion) == true)
                {
                    stageCachedBundles[stageID] = true;
                }
                else
                {
                    // Failed. Warn the user.
                    if (panelScript != null)
                        GameObject.Destroy(panelScript.gameObject);

                    MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(94) + "!",
                        LocalizationModel.GetLocalizedString(95));
                    yield break;
                }
            }
        }

        hasLoadedAllStages = true;
        if (panelScript != null)
        {
            GHTool.MoveOut(panelScript.gameObject);
            yield return new WaitForSeconds(2);
            GameObject.Destroy(panelScript.gameObject);

        }
    }

    public IEnumerator LoadStageAssetBundle(StageID iStageID)
    {
        stageLoadingBundles[iStageID] = true;
        int bundleVersion = (int)stageBundleVersionMap[iStageID];
        string bundleURL = GHConst.BUNDLE_SERVER_URL + GHConst.BUNDLE_STAGES + GHConst.BUNDLE_PLATFORM + bundleVersion + "/" + (string)stageBundleURLMap[iStageID];
        using (WWW www = WWW.LoadFromCacheOrDownload(bundleURL, bundleVersion))
        {

            while (!www.isDone)
            {
                if (panelScript != null)
                {
                    // Progress is the share of stages already done plus the current stage's share.
                    // For example, with 4 stages to load, 1 done and the current one at 0.5, the
                    // result is (0.25 + 0.5/4) * 100, shown as "37.50%".
                    string percentageString = ((stageloadPercentage + www.progress / stagesToLoad) * 100).ToString("F") + "%";
                    panelScript.description.Text = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + percentageString;
                }
                if (cancelButtonPressed == true)
                {
                    www.Dispose();
                    yield break;
                }
                yield return new WaitForSeconds(0.3f);
            }

            if (www.error != null)
            {
                Debug.LogError("Unable to load bundle <" + iStageID + ">.");
            }
            else
            {
                stageCachedBundles[iStageID] = true;

                // The share is added only during a full download. After all stages are loaded,
                // single loads leave the percentage unchanged.
                if (hasLoadedAllStages == false)
                    stageloadPercentage += 1f / (float)stagesToLoad;
            }
            www.Dispose();
        }
        stageLoadingBundles.Remove(iStageID);
    }
    /// <summary>
	/// If the stage is not spawned and not cached, then load the stage, and store it in memory.
	/// The spawning is done later by gameControl.
	/// </summary>
    public IEnumerator LoadStageFromBundle(StageID iStageID)
    {
        cancelButtonPressed = false;
        stageLoadingBundles[iStageID] = true;
        int bundleVersion = (int)stageBundleVersionMap[iStageID];
        string bundleURL = GHConst.BUNDLE_SERVER_URL + GHConst.BUNDLE_STAGES + GHConst.BUNDLE_PLATFORM + bundleVersion + "/" + (string)stageBundleURLMap[iStageID];

        using (WWW www = WWW.LoadFromCacheOrDownload(bundleURL, bundleVersion))
        {
            while (!www.isDone)
            {
                if (panelScript != null)
                {
                    string percentageString = ((stageloadPercentage + www.progress / stagesToLoad) * 100).ToString("F") + "%";
                    panelScript.description.Text = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + percentageString;
                }

                if (cancelButtonPressed == true)
                {
                    www.Dispose();
                    stageLoadingBundles.Remove(iStageID);
                    yield break;
                }
                yield return new WaitForSeconds(0.3f);
            }

            if (www.error != null)
            {
                Debug.LogError("Unable to load bundle <" + iStageID + ">.");
            }
            else
            {
                var bundle = www.assetBundle;
                // The prefab must be named after the StageID. Unload(false) frees the bundle but
                // keeps the loaded GameObject usable. A failed download leaves resultStage as it
                // was.
                resultStage = bundle.Load(iStageID.ToString(), typeof(GameObject)) as GameObject;
                bundle.Unload(false);
                stageCachedBundles[iStageID] = true;

                if (hasLoadedAllStages == false)
                    stageloadPercentage += 1f / (float)stagesToLoad;
            }
            www.Dispose();
        }
        stageLoadingBundles.Remove(iStageID);
    }

    public GameObject GetResultStage()
    {
        // Hands over the loaded stage once. Later calls return null until another load succeeds.
        GameObject temp = resultStage;
        resultStage = null;
        return temp;
    }
}
