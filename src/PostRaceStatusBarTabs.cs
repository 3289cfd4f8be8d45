/*
 * Drives the three post-race tabs for coins, points and XP. Start records each tab's resting
 * position and a target 2 units above it, then deactivates the whole object. ShowTabs reactivates
 * it, puts the tabs back at rest and writes the totals. The SlideOut methods start an upward slide
 * that Update advances each frame, and the Reduce methods drain a total in shrinking steps,
 * refresh its label and return the amount taken. ShowTabs relies on Start having captured the
 * resting positions first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PostRaceStatusBarTabs : MonoBehaviour
{
    public UnityEngine.GameObject coinTab;
    public UnityEngine.GameObject pointsTab;
    public UnityEngine.GameObject xpTab;

    public SpriteTextAnimated coinText;
    public SpriteTextAnimated pointsText;
    public SpriteTextAnimated xpText;

    public Color happyColour;
    public Color sadColour;

    /// <summary>
    /// Measured in local units per second along y. At 2.5, the 2-unit slide takes 0.8 seconds.
    /// </summary>
    private float slideSpeed = 2.5f;

    private Vector3 coinTabInPos;
    private Vector3 pointsTabInPos;
    private Vector3 xpTabInPos;

    private Vector3 coinTabOutPos;
    private Vector3 pointsTabOutPos;
    private Vector3 xpTabOutPos;

    /// <summary>
    /// The totals are floats here, so fractional values survive and the last step of a Reduce
    /// method can be fractional.
    /// </summary>
    private float coins = 0;
    private float points = 0;
    private float xp = 0;

    private bool coinTabSlidingOut = false;
    private bool pointsTabSlidingOut = false;
    private bool xpTabSlidingOut = false;


    protected void Start()
    {
        // Initialize tabs
        this.coinTabInPos = this.coinTab.transform.localPosition;
        // The out-position is the rest position raised by 2 local units, and Update stops sliding
        // once y passes it.
        this.coinTabOutPos = this.coinTabInPos + Vector3.up * 2f;
        
        this.pointsTabInPos = this.pointsTab.transform.localPosition;
        this.pointsTabOutPos = this.pointsTabInPos + Vector3.up * 2f;
        
        this.xpTabInPos = this.xpTab.transform.localPosition;
        this.xpTabOutPos = this.xpTabInPos + Vector3.up * 2f;

        print("SDFSDF: " + this.coinTabInPos.x);

        //Hide the tabs to start
        this.HideTabs();
    }
        
    protected void Update()
    {
        // Slide coin tab
        if (this.coinTabSlidingOut) {
            Vector3 coinTabPos = this.coinTab.transform.localPosition;
            // Multiplying speed by the frame time keeps the slide rate independent of frame rate.
            coinTabPos.y += this.slideSpeed * Time.deltaTime;

            // Any overshoot is snapped back to the exact out-position and the flag is cleared, so
            // the slide ends there and later frames leave the tab alone. The points and XP tabs
            // below follow the same rule.
            if (coinTabPos.y > this.coinTabOutPos.y) {
                coinTabPos = this.coinTabOutPos;
                this.coinTabSlidingOut = false;
            }

            this.coinTab.transform.localPosition = coinTabPos;
        }

        // Slide points tab
        if (this.pointsTabSlidingOut) {
            Vector3 pointsTabPos = this.pointsTab.transform.localPosition;
            pointsTabPos.y += this.slideSpeed * Time.deltaTime;

            if (pointsTabPos.y > this.pointsTabOutPos.y) {
                pointsTabPos = this.pointsTabOutPos;
                this.pointsTabSlidingOut = false;
            }

            this.pointsTab.transform.localPosition = pointsTabPos;
        }

        // Slide xp tab
        if (this.xpTabSlidingOut)
        {
            Vector3 xpTabPos = this.xpTab.transform.localPosition;
            xpTabPos.y += this.slideSpeed * Time.deltaTime;

            if (xpTabPos.y > this.xpTabOutPos.y) {
                xpTabPos = this.xpTabOutPos;
                this.xpTabSlidingOut = false;
            }

            this.xpTab.transform.localPosition = xpTabPos;
        }
    }

    public void SlideOutCoinTab() {
        this.coinTabSlidingOut = true;
    }

    public void SlideOutXPTab() {
        this.xpTabSlidingOut = true;
    }

    public void SlideOutPointsTab() {
        this.pointsTabSlidingOut = true;
    }

    /// <summary>
    /// Deactivates the whole GameObject, not just the tabs. Update and any slide in progress stop
    /// advancing until ShowTabs reactivates it.
    /// </summary>
    public void HideTabs() {
        this.gameObject.SetActive(false);
    }

    public void ShowTabs(float coins, float points, float xp) {

        // The stored totals become the starting point for later Reduce calls.
        this.coins = coins;
        this.points = points;
        this.xp = xp;

        this.gameObject.SetActive(true);

        // Initialize tabs
        this.coinTab.transform.localPosition = this.coinTabInPos;
        this.pointsTab.transform.localPosition = this.pointsTabInPos;
        this.xpTab.transform.localPosition = this.xpTabInPos;

        // Update the text components
        this.coinText.Text = "+" + coins;
        this.xpText.Text = "+" + xp;

        // Points
        string pointsString = points.ToString();

        // Cuts the text to at most one decimal digit. For 7.25 the text is "7.25", the point is at
        // index 1 and the length 4 exceeds 3, so Remove(3) gives "7.2". This truncates and does
        // not round.
        if (pointsString.Contains(".") && pointsString.Length > pointsString.IndexOf('.') + 2)
            pointsString = pointsString.Remove(pointsString.IndexOf('.') + 2);
            

        // Zero counts as a loss here: it gets no "+" and uses the sad colour.
        if (points > 0) {
            this.pointsText.Text = "+" + pointsString;
            this.pointsText.Color = this.happyColour;
        }
        else {
            this.pointsText.Text = string.Empty + pointsString;
            this.pointsText.Color = this.sadColour;
        }
    }

    /// <summary>
    /// Step sizes are 25 above 100, 10 above 15, and 1 above 1. Any remainder up to 1 is taken
    /// whole, so 0.4 is taken as 0.4 and leaves 0. Returns 0 once the total is zero or less.
    /// </summary>
    public float ReduceCoins() {
        
        float res = 0;

        if (this.coins > 100) {
            res = 25f;         
        }
        else if (this.coins > 15) {
            res = 10f;
        }
        else if (this.coins > 1) {
            res = 1f;
        }
        else if (this.coins > 0) {
            res = this.coins;
        }
        else {
            return 0f;
        }

        this.coins -= res;

        this.coinText.Text = "+" + this.coins;

        return res;
    }

    public float ReducePoints() {
        
        float res = 0;

        // Steps are chosen from the magnitude, so negative totals drain as well.
        if (Mathf.Abs(this.points) > 100) {
            res = 25f;         
        }
        else if (Mathf.Abs(this.points) > 15) {
            res = 10f;
        }
        else if (Mathf.Abs(this.points) > 1) {
            res = 1f;
        }
        else if (Mathf.Abs(this.points) > 0) {
            res = Mathf.Abs(this.points);
        }
        else {
            return 0f;
        }

        // Negating the step for negative totals makes the subtraction move them up toward zero,
        // and the value returned is then negative.
        if (this.points <= 0)
            res *= -1;

        this.points -= res;

        string pointsString = this.points.ToString();

        if (pointsString.Contains(".") && pointsString.Length > pointsString.IndexOf('.') + 2)
            pointsString = pointsString.Remove(pointsString.IndexOf('.') + 2);

        if (this.points <= 0) {
            this.pointsText.Text = string.Empty + pointsString;
        }
        else {
            this.pointsText.Text = "+" + pointsString;
        }

        return res;
    }

    /// <summary>
    /// Applies the same stepping as ReduceCoins to XP.
    /// </summary>
    public float ReduceXP() {
        
        float res = 0;

        if (this.xp > 100) {
            res = 25f;         
        }
        else if (this.xp > 15) {
            res = 10f;
        }
        else if (this.xp > 1) {
            res = 1f;
        }
        else if (this.xp > 0) {
            res = this.xp;
        }
        else {
            return 0f;
        }

        this.xp -= res;
        this.xpText.Text = "+" + this.xp;

        return res;
    }
}
