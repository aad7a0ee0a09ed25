/*
 * Builds the store's vertical scroll list and animates it when it opens. Start sizes the list to
 * the visible world area of the main camera, instantiates each prefab in itens except the first,
 * rescales it to the screen width, adjusts its child buttons and text, and adds it to the list.
 * After a short warm-up, Update scrolls from 1 toward 0 under constant deceleration, overshoots a
 * little below 0, drifts back and snaps to 0. RefreshSliceValues copies the stored coins, cannons
 * and extra lives from PlayerPrefs into three labels.
 */
using System;
using UnityEngine;

public class Slider : MonoBehaviour
{
    public GameObject[] itens;
    private float height;
    private float width;

    private UIScrollList scrollList;
    private bool firstTime = true;
    /// <summary>
    /// Starting scroll position; Update moves it down toward 0.
    /// </summary>
    private float scrollPosition = 1;
    private float speed;
    /// <summary>
    /// Constant acceleration added to speed each frame, per second squared.
    /// </summary>
    private float acc = -1;
    private int count;
    private bool passed;
    SpriteText sliderExtraLivesLabel;
    SpriteText sliderCoinsLabel;
    SpriteText sliderCannonLabel;

    /// <summary>
    /// Resources.FindObjectsOfTypeAll also returns inactive objects, so the label is found even
    /// while hidden; the first match is cached, and the search repeats on each access until one is
    /// found.
    /// </summary>
    SpriteText SliderExtraLivesLabel
    {
        get
        {
            if (sliderExtraLivesLabel == null)
            {
                var fonts = Resources.FindObjectsOfTypeAll(typeof(SpriteText));
                foreach (var item in fonts)
                {
                    if (((SpriteText)item).gameObject.name == "SliderExtraLifesLabel")
                    { 
                        sliderExtraLivesLabel =  ((SpriteText)item);
                        break;
                    }
                }
            }
            return sliderExtraLivesLabel;
        }
    }
    SpriteText SliderCoinsLabel
    {
        get
        {
            if (sliderCoinsLabel == null)
            {
                var fonts = Resources.FindObjectsOfTypeAll(typeof(SpriteText));
                foreach (var item in fonts)
                {
                    if (((SpriteText)item).gameObject.name == "SliderCoinsLabel")
                    {
                        sliderCoinsLabel = ((SpriteText)item);
                        break;
                    }
                }
            }
            return sliderCoinsLabel;
        }
    }
    SpriteText SliderCannonLabel
    {
        get
        {
            if (sliderCannonLabel == null)
            {
                var fonts = Resources.FindObjectsOfTypeAll(typeof(SpriteText));
                foreach (var item in fonts)
                {
                    if (((SpriteText)item).gameObject.name == "SliderCannonLabel")
                    {
                        sliderCannonLabel = ((SpriteText)item);
                        break;
                    }
                }
            }
            return sliderCannonLabel;
        }
    }

    private void Start()
    {
        // Converts the screen corners to world space to get the viewable width and height.
        Vector3 min = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        Vector3 max = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        Vector3 size = max - min;
        width = size.x;
        height = size.y;

        scrollList = GetComponent<UIScrollList>();
        scrollList.viewableArea = new Vector2(width, height);

        float total = 0;
        for (int i = 0; i < itens.Length; i++)
        {
            // Index 0 of itens is skipped and never instantiated.
            if (i == 0)
                continue;

            UIListItem item = ((GameObject) Instantiate(itens[i], Vector3.zero, Quaternion.identity)).GetComponent<UIListItem>();
            float originWidth = item.width;
            item.width = width;
            // pc is the scale factor: a 320 wide prefab on a 480 wide view gives 1.5, and the item
            // height is scaled by the same factor to keep its proportions.
            float pc = width / originWidth;
            item.height = item.height * pc;

            if(!item.gameObject.name.StartsWith("Transparent"))
            {
                float incY = 0;
                for (int j = 0; j < item.transform.GetChildCount(); j++)
                {
                    UIButton button = item.transform.GetChild(j).GetComponent<UIButton>();
                    if (button != null)
                    {
                        // Buttons move away from x 0 when enlarged and toward it when shrunk: with
                        // pc 1.5, a 40 wide button right of 0 moves +20 and one left of it moves
                        // -20, while a 30 high button moves down by 15.
                        float side = button.transform.position.x > 0 ? -1 : 1;
                        float incX = side*button.width*(1 - pc);
                        incY = button.height*(1 - pc);
                        button.transform.position = new Vector3(button.transform.position.x + incX, button.transform.position.y + incY,
                                                                button.transform.position.z);

                        button.width = button.width*pc;
                        button.height = button.height*pc;
                    }
                    else
                    {
                        SpriteText text = item.transform.GetChild(j).GetComponent<SpriteText>();
                        if (text != null)
                        {
                            // Text x is scaled by pc and shifted by 2, y is scaled only when
                            // negative, and the character size scales by pc.
                            text.transform.position = new Vector3(text.transform.position.x*pc + 2, (text.transform.position.y < 0 ? text.transform.position.y*pc : text.transform.position.y),
                                                                  text.transform.position.z);
                            text.SetCharacterSize(text.characterSize*pc);
                            total++;
                        }
                    }
                }
            }
            scrollList.AddItem(item.gameObject);

            
        }

        // sqrt(2 * |acc| * d) is the starting speed that a deceleration of |acc| brings to rest
        // after a distance d of 1.05: with acc -1 the speed is about 1.449, so starting from 1 the
        // scroll stops near -0.05.
        speed = Mathf.Sqrt(-2f * acc * 1.05f);
        scrollList.ScrollListTo(scrollPosition);

        RefreshSliceValues();
    }
    /// <summary>
    /// PurchaseCoinsManager also calls this after a purchase; labels are activated before being
    /// written, and missing keys show as 0.
    /// </summary>
    public void RefreshSliceValues()
    {
        SliderCoinsLabel.gameObject.SetActive(true);
        SliderCannonLabel.gameObject.SetActive(true);
        SliderExtraLivesLabel.gameObject.SetActive(true);

        var coins = PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString(), 0);
        var cannons = PlayerPrefs.GetInt(PlayerPrefsKeys.Cannons.ToString(), 0);
        var extraLives = PlayerPrefs.GetInt(PlayerPrefsKeys.ExtraLives.ToString(), 0);

        SliderCoinsLabel.Text = coins.ToString();
        SliderCannonLabel.Text = cannons.ToString();
        SliderExtraLivesLabel.Text = extraLives.ToString();

    }

    private void Update()
    {
        // Frames longer than Constants.LimitDeltaTime are skipped, and because the || stops early
        // they do not advance count, so the animation starts only after ten normal frames.
        if (Time.deltaTime > Constants.LimitDeltaTime || count++ < 10)
            return;
        if (firstTime == true)
        {
            // passed is set when the position first drops below 0; the negative speed then carries
            // it back, and on the first frame it is above 0 again the list snaps to 0 and the
            // animation ends for good.
            if (passed && scrollPosition > 0)
            {
                scrollList.ScrollListTo(0);
                firstTime = false;
            }
            else
            {
                // The position is applied before this frame's step, so the list lags one frame
                // behind scrollPosition.
                scrollList.ScrollListTo(scrollPosition);

                speed += acc * Time.deltaTime;
                scrollPosition -= speed * Time.deltaTime;
                if(scrollPosition < 0)
                    passed = true;
            }
        }
    }
}
