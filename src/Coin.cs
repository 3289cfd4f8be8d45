/*
 * Coin pickups keep their type and share a static pool of collection particle effects. The first
 * Awake fills the pool with 15 inactive copies. Each collection takes one from the pool, or makes
 * a new one when the pool is empty, plays it at the coin and tracks it as alive. Finished effects
 * go back to the pool only when the next effect is played.
 */
using UnityEngine;
using GH_ClientObjectives;
using System.Collections.Generic;

public class Coin : MonoBehaviour
{
    public CoinType coinType = CoinType.Coin;
    public string diamondImageName="statusBarDiamond";
    protected GameObject coinGO;
    protected ParticleSystem coinGetPS;
    /// <summary>
    /// Static, so every coin shares one prefab, pool and alive list.
    /// </summary>
    protected static GameObject coinGetPSPrefab = null;
    public static Queue<GameObject> particleSystemGOPool;
    public static List<GameObject> alivePS;
    public static bool coinPSPoolInitialized = false;

    #region PS Pool stuff
    public static void InitializeCoinPSPool()
    {
        if(coinPSPoolInitialized)
        {
            return;
        }

        particleSystemGOPool=new Queue<GameObject>();
        alivePS=new List<GameObject>();
        coinGetPSPrefab = Resources.Load("Prefabs/CoinPS") as GameObject;

        // Pool copies are parked far off at 999 on each axis and disabled until they are used.
        for(int i=0; i<15; ++i)
        {
            GameObject ps=Instantiate(coinGetPSPrefab, Vector3.one*999, Quaternion.identity) as GameObject;
            ps.SetActive(false);
            particleSystemGOPool.Enqueue(ps);
        }
        coinPSPoolInitialized=true;
    }

    /// <summary>
    /// Returns finished effects to the pool, walking backward so RemoveAt does not skip entries.
    /// </summary>
    protected static void CheckAlivePS()
    {
        for(int i=alivePS.Count-1; i>=0; --i)
        {
            if(!alivePS[i].particleSystem.IsAlive())
            {
                alivePS[i].SetActive(false);
                particleSystemGOPool.Enqueue(alivePS[i]);
                alivePS.RemoveAt(i);
            }
        }
    }

    public static void PlayPsAtGO(GameObject coin)
    {
        CheckAlivePS();

        GameObject ps;
        if(particleSystemGOPool.Count>0)
        {
            ps=particleSystemGOPool.Dequeue();
        }
        else
        {
            // Extra effects made here rejoin the pool later, so it grows to the peak demand.
            ps = Instantiate(coinGetPSPrefab, Vector3.one * 999, Quaternion.identity) as GameObject;
        }

        ps.transform.position=coin.transform.position;
        ps.SetActive(true);
        ps.particleSystem.Play();
        alivePS.Add(ps);
    }
    #endregion
    
    void Awake() 
    {
        if(!coinPSPoolInitialized)
        {
            InitializeCoinPSPool();
        }
    }

    /// <summary>
    /// Destroys only the sprite component; the GameObject remains.
    /// </summary>
    public void CollectCoin()
    {
        SoundManager.instance.PlaySound(SoundEnum.CoinSound, gameObject);
        PlayPsAtGO(gameObject);

        Destroy(GetComponent<tk2dSprite>());
    }

    public void ConvertToCoin()
    {
        coinType = CoinType.Coin;
    }

    public void ConvertToBlueCoin()
    {
        coinType = CoinType.BlueCoin;
    }

    /// <summary>
    /// Also swaps in the diamond sprite and sets the sprite scale to 10.
    /// </summary>
    public void ConvertToDiamond()
    {
        coinType = CoinType.Diamond;
        GHTool.ChangeSprite(gameObject, diamondImageName);
        GetComponent<tk2dSprite>().scale=Vector3.one*10;
    }
}
