/*
 * Provides static access to scene objects and screen size, and loads the level blocks on a
 * background thread. Initialize runs once: it reads every TextAsset under the resource folder on
 * the calling thread and hands only the byte arrays to BackThreadRun. The worker thread fills
 * PreInstantiateItens with pool counts and deserializes each asset into a Block, filing it in
 * Levels by the two digits that start its name. LevelLoader then reads Levels and
 * PreInstantiateItens to build the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.IO;

public interface IMemento { }

[Serializable]
public partial class Block : IMemento
{
    /// <summary>
    /// TopY is the height of the block; LevelLoader adds it to the running base so the next block
    /// starts above this one.
    /// </summary>
    public Block(string name, float topY)
    {
        this.Mementos = new List<IMemento>();
        this.Name = name;
        this.TopY = topY;
    }

    public string Name { get; private set; }
    public float TopY { get; private set; }
    public IList<IMemento> Mementos { get; private set; }

    public void AddMemento(IMemento memento)
    {
        Mementos.Add(memento);
    }
}

/// <summary>
/// Start fills the static references from named scene objects, so they stay null until it has run.
/// </summary>
public class Manager : MonoBehaviour
{
    private static HUDCoin hUDCoin;
    public static HUDCoin HUDCoin
    {
        get { return hUDCoin; }
    }
    private static SpriteText coinsLabel;
    public static SpriteText CoinsLabel
    {
        get { return coinsLabel; }
    }

    private static PauseButton pauseButton;
    public static PauseButton PauseButton
    {
        get
        {
            return pauseButton;
        }
    }

    public static bool NoAds
    {
        get { return Constants.IsPaidVersion || PlayerPrefs.GetInt(PlayerPrefsKeys.NoAds.ToString(), 0) == 1; }
    }

    public static float BannerOffset { get; set; }
    /// <summary>
    /// Leaves 20 units for a banner when ads are shown, 0 otherwise.
    /// </summary>
    public static void ResetBannerOffset()
    {
        BannerOffset = NoAds ? 0f : 20f;
    }

    public static GameObject DialogCamera { get; private set; }
    public static PurchaseDialog PurchaseDialog { get; private set; }
    public static Goat Goat { get; private set; }
    public static BoxCollider GoatBoxCollider { get; private set; }
    public static float GoatHalfHeight { get; private set; }
    public static LevelLoader LevelLoader { get; private set; }
    public static Score Score { get; private set; }
    public static Transform GroundScoreReference { get; private set; }
    public static CameraFollowGoat CameraFollowGoat { get; private set; }
    public static float ScreenHeight { get; private set; }
    public static float ScreenWidth { get; private set; }
    public static GameObject BG_Music { get; private set; }
    void Start()
    {
        DialogCamera = GameObject.Find("DialogCamera");
        Goat = GameObject.Find("Goat").GetComponent<Goat>();
        GoatBoxCollider = Goat.GetComponent<BoxCollider>();
        GoatHalfHeight = GoatBoxCollider.bounds.size.y / 2f;
        GroundScoreReference =
            GameObject.Find("GroundScoreReference").transform;
        CameraFollowGoat = Camera.mainCamera.GetComponent<CameraFollowGoat>();

        // Maps the bottom-left and top-right screen corners to world space; their difference is
        // the visible size in world units.
        var screenBounds = Camera.mainCamera.ScreenToWorldPoint(
            new Vector3(0, 0, 0));

        var screenCorner = Camera.mainCamera.ScreenToWorldPoint(
            new Vector3(Screen.width, Screen.height, 0));

        var screen = screenCorner - screenBounds;
        Manager.ScreenWidth = screen.x;
        Manager.ScreenHeight = screen.y;

        // A missing object is logged, and every lookup after it in this block is skipped.
        try
        {
            hUDCoin = GameObject.Find("HUDCoin").GetComponent<HUDCoin>();
            coinsLabel = GameObject.Find("CoinsLabel").GetComponent<SpriteText>();
            pauseButton = GameObject.Find("PauseButton").GetComponent<PauseButton>();
            PurchaseDialog = GameObject.Find("PurchaseDialog").GetComponent<PurchaseDialog>();
            
            LevelLoader = GameObject.Find("LevelLoader").GetComponent<LevelLoader>();
            Score = GameObject.Find("Score").GetComponent<Score>();
            BG_Music = GameObject.Find("BG_Music");

            DialogCamera.SetActive(false);
            PurchaseDialog.Hide();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    void Update()
    {

    }

    public void OnApplicationPause(bool pause)
    {
        Debug.Log("OnApplicationPause() " + pause);
    }
    private static BinaryFormatter formatter = new BinaryFormatter();
    public static IList<string> PreInstantiateItens { get; private set; }
    public static IList<IList<Block>> Levels { get; private set; }
    public static Thread BackThread { get; private set; }
    private static bool initialized;
    /// <summary>
    /// Only the first call does anything; later calls return at once, even while the thread is
    /// still loading.
    /// </summary>
    public static void Initialize()
    {
        if (!initialized)
        {
            initialized = true;
            BackThread = new Thread(BackThreadRun);
            IList<KeyValuePair<string, byte[]>> serializedLevels = new List<KeyValuePair<string, byte[]>>();
            UnityEngine.Object[] objects = Resources.LoadAll("SerializadedLevels");
            foreach (UnityEngine.Object obj in objects)
                if (obj is TextAsset)
                {
                    TextAsset ta = (TextAsset)obj;
                    serializedLevels.Add(new KeyValuePair<string, byte[]>(obj.name, ta.bytes));
                }

            // The thread runs concurrently; CanInitialize turns true once the levels have been
            // deserialized.
            BackThread.Start(serializedLevels);
        }
    }
    public static bool CanInitialize { get; private set; }
    /// <summary>
    /// PreInstantiateItens holds 98 names, each listed as many times as objects of that kind get
    /// pooled.
    /// </summary>
    private static void BackThreadRun(object data)
    {
        try
        {
            IList<KeyValuePair<string, byte[]>> serializedLevels = (IList<KeyValuePair<string, byte[]>>)data;

            if (PreInstantiateItens == null)
            {
                IList<string> pre = new List<string>();
                for (int i = 0; i < 6; i++)
                    pre.Add("Breakable_Platform");
                for (int i = 0; i < 8; i++)
                    pre.Add("Cloud");
                for (int i = 0; i < 2; i++)
                    pre.Add("EagleRocket");
                for (int i = 0; i < 5; i++)
                    pre.Add("Movable_Platform");
                for (int i = 0; i < 1; i++)
                    pre.Add("NetSpring");
                for (int i = 0; i < 15; i++)
                    pre.Add("Platform_Solid");
                for (int i = 0; i < 2; i++)
                    pre.Add("Rocket");
                for (int i = 0; i < 2; i++)
                    pre.Add("TreeSpring");
                for (int i = 0; i < 3; i++)
                    pre.Add("Vulture");
                for (int i = 0; i < 1; i++)
                    pre.Add("Shield_Icon");

                for (int i = 0; i < 1; i++)
                    pre.Add("RocketBox");
                for (int i = 0; i < 1; i++)
                    pre.Add("EagleBox");
                for (int i = 0; i < 1; i++)
                    pre.Add("Shield_IconBox");
                for (int i = 0; i < 5; i++)
                    pre.Add("VultureFeathers");
                for (int i = 0; i < 3; i++)
                    pre.Add("SpiderBlood");
                for (int i = 0; i < 3; i++)
                    pre.Add("Spider");
                for (int i = 0; i < 1; i++)
                    pre.Add("TreeSpringLeaves");
                for (int i = 0; i < 36; i++)
                    pre.Add("Coin");
                for (int i = 0; i < 2; i++)
                    pre.Add("Cactus");
                
                PreInstantiateItens = pre;

                // Levels is built only on the same run that builds PreInstantiateItens.
                if (Levels == null)
                {
                    Levels = new List<IList<Block>>();
                    // Eleven lists cover indexes 0 to 10: 0 for level 0 and 1 to 10 for the values
                    // of the progression.
                    for (int i = 0; i < 11; i++)
                        Levels.Add(new List<Block>());

                    foreach (KeyValuePair<string, byte[]> kvpEncoded in serializedLevels)
                    {
                        Stream ns = new MemoryStream(kvpEncoded.Value);
                        try
                        {
                            // An asset named with the prefix 05 goes into Levels[5]; a bad prefix,
                            // an index above 10 or data that fails to deserialize is logged and
                            // only that asset is skipped.
                            int index = Int32.Parse(kvpEncoded.Key.Substring(0, 2));
                            Block block = (Block)formatter.
                                Deserialize(ns);
                            Levels[index].Add(block);
                        }
                        catch (Exception e)
                        {
                            Debug.Log("error on:" + kvpEncoded.Key + "\n" + e);
                        }

                        ns.Close();
                    }
                    CanInitialize = true;
                }
            }

            // Cleared when the work ends, so a null BackThread means loading has finished or
            // failed.
            BackThread = null;
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Pushes the object 100 units toward the camera side on z without deactivating it.
    /// </summary>
    public static void DisableObject(Transform transform)
    {
        transform.position += new Vector3(0, 0, -100);
    }
}
