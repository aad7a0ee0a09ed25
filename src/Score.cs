/*
 * Tracks the run's height score and coins. Update does its work on only one frame in four, keeps
 * distance as the highest rounded value reached and eases a displayed counter toward it. Coins
 * picked up during the run are kept apart from the stored total until SaveCoinsInStash merges them
 * into PlayerPrefs.
 */
using System;
using UnityEngine;

public class Score : MonoBehaviour
{
    private float distance;
    private int count;
    private float groundReference;
    /// <summary>
    /// The value -1 marks the stored total as not yet read; CurrentCoins loads it on first access.
    /// </summary>
    private int currentCoins = -1;
    private SpriteText scoreSpriteText;
    private string shownText;
    private int updateCounter;
    private Transform mainCameraTransform;

    int CollectCoins { get; set; }

    public int MyScore
    {
        get { return Mathf.RoundToInt(this.distance); }
    }

    int CurrentCoins
    {
        get
        {
            if (this.currentCoins == -1)
            {
                this.currentCoins = PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString(), 0);
            }
            return this.currentCoins;
        }
        set { this.currentCoins = value; }
    }

    float PaddingTop { get; set; }

    private void Start()
    {
        this.groundReference = Manager.GroundScoreReference.position.y;

        GameObject scoreGameObject = GameObject.Find("ScoreLabel");
        if (scoreGameObject != null)
        {
            this.scoreSpriteText = scoreGameObject.GetComponent<SpriteText>();
            this.scoreSpriteText.Text = String.Empty;

            Vector3 realParentPosition = scoreGameObject.transform.parent.transform.position;
            // Places the label 2 units in from the parent's left screen edge and PaddingTop below
            // the top edge.
            scoreGameObject.transform.position = new Vector3(
                realParentPosition.x - Manager.ScreenWidth/2f + 2f,
                realParentPosition.y + Manager.ScreenHeight/2f - PaddingTop,
                scoreGameObject.transform.position.z);
        }
    }

    private void Update()
    {
        // The counter cycles 0, 1, 2, 3 and only the frame where it is 0 does work, so the score
        // updates every fourth frame.
        if (this.updateCounter != 0)
        {
            this.updateCounter = (this.updateCounter + 1)%4;
            return;
        }

        // Division binds before subtraction, so only groundReference is divided by 10: Goat.Y 530
        // with groundReference 100 gives round(520) = 520, kept only if it beats the best so far.
        this.distance = Mathf.Max(this.distance,
                                  Mathf.Round(Manager.Goat.Y - this.groundReference/10.0f));
        int goalScore = Mathf.RoundToInt(this.distance);
        if (this.count < goalScore)
        {
            // Steps a third of the remaining gap, at least 1: counting from 0 toward 90 goes 30,
            // 50, 63, 72, 78 and so on until it lands on 90.
            this.count += Mathf.Max(1, (goalScore - this.count)/3);
        }

        // Scores under 100 are displayed as 0, and the label is rewritten only when the text
        // changes.
        string text = (this.count < 100 ? 0 : this.count).ToString();
        if (text != this.shownText)
        {
            this.shownText = text;

            if (this.scoreSpriteText != null)
            {
                this.scoreSpriteText.Text = text;
            }
        }

        this.updateCounter = (this.updateCounter + 1)%4;
    }

    public float getDistance()
    {
        return this.distance;
    }

    public void NewCoin()
    {
        this.CollectCoins++;
    }

    public int TotalCoins()
    {
        // Stored total plus this run's not yet saved pickups.
        return this.CurrentCoins + this.CollectCoins;
    }

    public void SaveCoinsInStash()
    {
        // Merges the run's coins into the cached total and zeroes the run count, so a second call
        // does not count them twice.
        this.CurrentCoins += this.CollectCoins;
        this.CollectCoins = 0;
        PlayerPrefs.SetInt(PlayerPrefsKeys.Coins.ToString(), this.CurrentCoins);
        PlayerPrefs.Save();
    }
}
