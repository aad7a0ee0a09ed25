/*
 * Shows score progress as a star climbing a bar toward the stored best score, then plays a
 * celebration when that score is beaten. Start finds the scene objects and places the bar and
 * label at the top-left of the view. It reads the best Normal score from JSON in PlayerPrefs, and
 * if nothing is saved it destroys the bar, star and label. While the score is at or below the
 * best, Update moves the star every fifth frame. Once the score exceeds it, time freezes and the
 * star flies to its parent's centre while growing. The effects then grow, time resumes and
 * everything is destroyed after the sound ends, while the bar slides away leftward.
 */
using Procurios.Public;
using System.Collections;
using UnityEngine;

public class ProgStar : MonoBehaviour
{
    private GameObject progBar;
    private float progBarHeight;
    private float progBarWidth;
    private int highScore;
    private Score score;
    private float width;
    private float height;
    /// <summary>
    /// The bar's horizontal slide speed, made more negative by acc each second of the captured
    /// frame time.
    /// </summary>
    private float speed = -30.0f;
    private float acc = -100.0f;
    private PackedSprite sprite;
    private float sizeSpeed;
    private float xSpeed;
    private float ySpeed;
    private bool showHighScore;
    private float deltaTime;
    private GameObject newHighScoreEffects;
    private GameObject newHighScoreLabel;
    /// <summary>
    /// Duration of the star's flight to the centre, measured in steps of the captured deltaTime.
    /// </summary>
    private float starTime = 0.1f;
    private GameObject highScoreLabel;
    private bool myPause;
    private float PaddingTop { get; set; }
    private int count = 0;
    /// <summary>
    /// Computed lazily on first use, after Start has moved the bar.
    /// </summary>
    private float? progBarBottom;

    private float ProgBarBottom
    {
        get
        {
            if (!progBarBottom.HasValue)
            {
                progBarBottom = progBar.transform.position.y - progBarHeight / 2;
            }
            return progBarBottom.Value;
        }
    }

    // Use this for initialization
    private void Start()
    {
        highScoreLabel = GameObject.Find("HighScoreLabel");
        newHighScoreEffects = GameObject.Find("NewHighScoreEffects");
        newHighScoreLabel = GameObject.Find("NewHighScoreLabel");
        newHighScoreEffects.SetActive(false);
        newHighScoreLabel.SetActive(false);
        sprite = GetComponent<PackedSprite>();
        progBar = GameObject.Find("ProgBar");
        // The usable bar height is the sprite height minus 5.
        progBarHeight = progBar.GetComponent<PackedSprite>().height - 5;
        progBarWidth = progBar.GetComponent<PackedSprite>().width;
        score = GameObject.Find("Score").GetComponent<Score>();
        // World-space size of the view, taken from the screen's corners.
        Vector3 bottomLeft = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        Vector3 topRight = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        Vector3 widthHeight = topRight - bottomLeft;
        width = widthHeight.x;
        height = widthHeight.y;

        // Keeps the star's horizontal offset from the bar after the bar is repositioned.
        float distance = progBar.transform.position.x - gameObject.transform.position.x;
        Vector3 parentTransformPos = transform.parent.transform.position;
        progBar.transform.position = new Vector3(parentTransformPos.x - width / 2 + 7, parentTransformPos.y + height / 2 - 56, progBar.transform.position.z);
        transform.position = new Vector3(progBar.transform.position.x - distance, 0, progBar.transform.position.z);

        string scoreKey = PlayerPrefsKeys.Scores.ToString();
        if (PlayerPrefs.HasKey(scoreKey))
        {
            string scoreJson = PlayerPrefs.GetString(scoreKey);
            Hashtable scoreObject = (Hashtable)JSON.JsonDecode(scoreJson);
            // The first entry of the Normal list supplies the best score. The JSON number decodes
            // as a double before the cast to int.
            highScore = (int)(double)((Hashtable)((ArrayList)scoreObject[GameType.Normal.ToString()])[0])[ScoreKeys.Score.ToString()];
            highScoreLabel.transform.position = new Vector3(parentTransformPos.x - width / 2 + 14, parentTransformPos.y + height / 2 - 14, progBar.transform.position.z);
            highScoreLabel.GetComponent<SpriteText>().Text = highScore.ToString();
        }
        else
        {
            Destroy(progBar);
            Destroy(gameObject);
            Destroy(highScoreLabel);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (myPause)
        {
            // While the celebration runs, the time scale is forced back to 0 every frame.
            Time.timeScale = 0;
        }
        float myScore = score.MyScore;
        if (myScore <= highScore)
        {
            if (++count % 5 == 0)
            {
                // For example, with bar bottom 100, bar height 200, best 1000 and score 250, the
                // star's Y becomes 100 + 200 * 0.25 = 150.
                float progress = ProgBarBottom + (progBarHeight * Mathf.Min(myScore, highScore) / highScore);

                transform.position += new Vector3(0, progress - transform.position.y, 0);
                count = 0;
            }
        }
        else
        {
            // xSpeed being zero marks the first frame after the best score is beaten.
            if (xSpeed == 0)
            {
                xSpeed = (transform.parent.position.x - transform.position.x) / starTime;
                ySpeed = (transform.parent.position.y - transform.position.y) / starTime;
                // Scale grows from 0.09 to 1 over starTime.
                sizeSpeed = (1 - 0.09f) / starTime;
                // Captured before timeScale is set to 0, because the scaled Time.deltaTime is 0
                // while paused. Every later step uses this fixed value. For example, 0.016 per
                // step with starTime 0.1 takes about 7 frames.
                deltaTime = Time.deltaTime;

                Time.timeScale = 0;
                myPause = true;
                sprite.PlayAnim("light");
                transform.localScale = new Vector3(0.09f, 0.09f, 1);
            }
            else
                if (transform.position.x + xSpeed * deltaTime >= transform.parent.position.x && !showHighScore)
                {
                    audio.Play();
                    transform.position = new Vector3(transform.parent.position.x, transform.parent.position.y, transform.position.z);
                    showHighScore = true;
                    newHighScoreEffects.SetActive(true);
                    newHighScoreLabel.SetActive(true);
                    transform.localScale = new Vector3(1, 1, 1);
                }
                else
                    if (!showHighScore)
                    {
                        transform.position = new Vector3(transform.position.x + xSpeed * deltaTime, transform.position.y + ySpeed * deltaTime, transform.position.z);
                        // Both axes use the x scale, so the star stays uniformly scaled.
                        transform.localScale = new Vector3(transform.localScale.x + sizeSpeed * deltaTime, transform.localScale.x + sizeSpeed * deltaTime, 1);
                    }

            if (showHighScore)
            {
                Vector3 actualScale = newHighScoreEffects.transform.localScale;
                // The effects grow 0.5% per frame regardless of time. From a scale of 1 they reach
                // 1.3 in about 53 frames.
                if (actualScale.x < 1.3)
                {
                    float factor = 1.005f;
                    newHighScoreEffects.transform.localScale = new Vector3(actualScale.x * factor, actualScale.y * factor, actualScale.z);
                }
                else
                {
                    // Normal speed is only restored if the pause button has not paused the game.
                    if (!Manager.PauseButton.IsPaused)
                    {
                        Time.timeScale = 1;
                    }
                    myPause = false;
                    // The objects are moved off screen rather than destroyed, so the sound can
                    // finish. Destruction happens on the first frame the audio is no longer
                    // playing.
                    Vector3 outScreen = new Vector3(0, -1000, 0);
                    newHighScoreEffects.transform.position = outScreen;
                    newHighScoreLabel.transform.position = outScreen;
                    transform.position = outScreen;
                    if (!audio.isPlaying)
                    {
                        Destroy(newHighScoreEffects);
                        Destroy(newHighScoreLabel);
                        Destroy(gameObject);
                        Destroy(highScoreLabel);
                    }
                }
            }
            if (progBar != null && !Manager.PauseButton.IsPaused)
            {
                // The bar accelerates leftward. With the captured deltaTime 0.016, speed goes from
                // -30 to -31.6 on the first step.
                speed += acc * deltaTime;
                progBar.transform.position = new Vector3(progBar.transform.position.x + speed * deltaTime, progBar.transform.position.y, progBar.transform.position.z);
                highScoreLabel.transform.position = new Vector3(highScoreLabel.transform.position.x + speed * deltaTime, highScoreLabel.transform.position.y, highScoreLabel.transform.position.z);

                // The bar is removed once it is five bar widths past the view's left edge.
                if (progBar.transform.position.x < transform.parent.transform.position.x - width / 2 - progBarWidth * 5)
                {
                    Destroy(progBar);
                    Destroy(highScoreLabel);
                }
            }
        }
    }
}
