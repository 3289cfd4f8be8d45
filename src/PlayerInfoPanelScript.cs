/*
 * Holds post-race coin, points and XP totals as whole numbers and lets a caller drain them step by
 * step. ShowPostRaceTabs stores the totals, activates the three tabs at their stored in-positions
 * and writes the labels. Each Reduce method then takes one step off its total, rewrites the label
 * and returns the step so the caller can add it elsewhere. The SlideOut methods only set their
 * flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfoPanelScript : MonoBehaviour
{
    public GameObject coinTab = null;
    public GameObject pointsTab = null;
    public GameObject xpTab = null;
    public SpriteTextAnimated coinText = null;
    public SpriteTextAnimated pointsText = null;
    public SpriteTextAnimated xpText = null;
    public Color happyColour = new Color();
    public Color sadColour = new Color();
    private float slideSpeed = 2.5f;
    private Vector3 coinTabInPos = new Vector3();
    private Vector3 pointsTabInPos = new Vector3();
    private Vector3 xpTabInPos = new Vector3();
    private Vector3 coinTabOutPos = new Vector3();
    private Vector3 pointsTabOutPos = new Vector3();
    private Vector3 xpTabOutPos = new Vector3();
    private int coins = 0;
    private int points = 0;
    private int xp = 0;
    private bool coinTabSlidingOut = false;
    private bool pointsTabSlidingOut = false;
    private bool xpTabSlidingOut = false;
    protected void Start()
    {
    }
    public void SlideOutCoinTab()
    {
        this.coinTabSlidingOut = true;
    }
    public void SlideOutXPTab()
    {
        this.xpTabSlidingOut = true;
    }
    public void SlideOutPointsTab()
    {
        this.pointsTabSlidingOut = true;
    }
    public void HidePostRaceTabs()
    {
        this.coinTab.SetActive(false);
        this.pointsTab.SetActive(false);
        this.xpTab.SetActive(false);
    }
    /// <summary>
    /// The float arguments are truncated toward zero before being stored and shown, so 7.9 becomes
    /// 7 and -2.6 becomes -2, and the labels show whole values.
    /// </summary>
    public void ShowPostRaceTabs(float coins, float points, float xp)
    {
        coins = (int)coins;
        points = (int)points;
        xp = (int)xp;
        this.coins = (int)coins;
        this.points = (int)points;
        this.xp = (int)xp;
        this.coinTab.SetActive(true);
        this.pointsTab.SetActive(true);
        this.xpTab.SetActive(true);
        // Each call puts the tabs back at their in-positions.
        this.coinTab.transform.localPosition = this.coinTabInPos;
        this.pointsTab.transform.localPosition = this.pointsTabInPos;
        this.xpTab.transform.localPosition = this.xpTabInPos;
        this.coinText.Text = "+" + coins;
        this.xpText.Text = "+" + xp;
        string p = points.ToString();
        // Keeps at most one digit after a decimal point. For "12.345" the point is at index 2 and
        // the length 6 exceeds 4, so Remove(4) leaves "12.3". This truncates and does not round.
        if (p.Contains(".") && p.Length > p.IndexOf('.') + 2)
        {
            p = p.Remove(p.IndexOf('.') + 2);
        }
        // Only positive points get a "+" and the happy colour. Zero and negatives, which already
        // carry "-", use the sad colour.
        if (points > 0)
        {
            this.pointsText.Text = "+" + p;
            this.pointsText.Color = this.happyColour;
        }
        else
        {
            this.pointsText.Text = string.Empty + p;
            this.pointsText.Color = this.sadColour;
        }
    }
    /// <summary>
    /// Returns how much was taken this call, stepping by size: above 100 takes 25, above 15 takes
    /// 10, otherwise 1, and 0 once nothing is left. Called repeatedly, 120 drops to 95, then by
    /// tens to 15, then by ones to 0.
    /// </summary>
    public float ReduceCoins()
    {
        int num = 0;
        if (this.coins > 100)
        {
            num = 25;
        }
        else
        {
            if (this.coins > 15)
            {
                num = 10;
            }
            else
            {
                if (this.coins > 1)
                {
                    num = 1;
                }
                else
                {
                    if (this.coins > 0)
                    {
                        num = this.coins;
                    }
                    else
                    {
                        return 0f;
                    }
                }
            }
        }
        this.coins -= num;
        this.coinText.Text = "+" + this.coins;
        return num;
    }
    /// <summary>
    /// Uses the same step sizes as ReduceCoins, but chooses them from the magnitude, so negative
    /// totals are drained toward zero too.
    /// </summary>
    public float ReducePoints()
    {
        int num = 0;
        if (Mathf.Abs(this.points) > 100)
        {
            num = 25;
        }
        else
        {
            if (Mathf.Abs(this.points) > 15)
            {
                num = 10;
            }
            else
            {
                if (Mathf.Abs(this.points) > 1)
                {
                    num = 1;
                }
                else
                {
                    if (Mathf.Abs(this.points) > 0)
                    {
                        num = Mathf.Abs(this.points);
                    }
                    else
                    {
                        return 0f;
                    }
                }
            }
        }
        // A zero total has already returned, so this branch means negative points. The step is
        // negated so the subtraction raises the total. For example, -30 picks a step of 10, which
        // becomes -10, leaving -20, and -10 is returned.
        if (this.points <= 0)
        {
            num *= -1;
        }
        this.points -= num;
        string p = this.points.ToString();
        if (p.Contains(".") && p.Length > p.IndexOf('.') + 2)
        {
            p = p.Remove(p.IndexOf('.') + 2);
        }
        // Only the text is rewritten here, and the colour chosen in ShowPostRaceTabs stays. A
        // total drained to 0 loses its "+".
        if (this.points <= 0)
        {
            this.pointsText.Text = string.Empty + p;
        }
        else
        {
            this.pointsText.Text = "+" + p;
        }
        return num;
    }
    /// <summary>
    /// Applies the same stepping as ReduceCoins to the XP total.
    /// </summary>
    public float ReduceXP()
    {
        int num = 0;
        if (this.xp > 100)
        {
            num = 25;
        }
        else
        {
            if (this.xp > 15)
            {
                num = 10;
            }
            else
            {
                if (this.xp > 1)
                {
                    num = 1;
                }
                else
                {
                    if (this.xp > 0)
                    {
                        num = this.xp;
                    }
                    else
                    {
                        return 0f;
                    }
                }
            }
        }
        this.xp -= num;
        this.xpText.Text = "+" + this.xp;
        return num;
    }
}
