/*
 * Builds the playfield as an endless vertical run of level blocks, spawning their elements just
 * ahead of the goat and recycling objects through per-name pools. Start prepares the cannon, the
 * game-over screen, sound and the pool, then queues the first block. Each block queues its
 * elements with the block's base height, and each frame Update spawns the queued elements that
 * come within reach of the goat. Update queues a new block whenever the goat climbs past the base
 * of the latest one. A weighted random progression, shifting over time, picks which level list
 * each block is drawn from.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// One placed element of a block, keyed by the prefab name that Create looks up, with extra
/// per-type data in Mementos.
/// </summary>
[Serializable]
public class ElementMemento : IMemento
{
    public ElementMemento(string name)
    {
        this.Name = name;
    }

    public IDictionary<Type, IMemento> mementos;
    /// <summary>
    /// Created on first read, so an instance whose field is null still returns an empty map;
    /// LevelLoader reads the PositionMemento and MovableEntityMemento entries.
    /// </summary>
    public IDictionary<Type, IMemento> Mementos
    {
        get
        {
            if (mementos == null)
                mementos = new Dictionary<Type, IMemento>();

            return mementos;
        }
    }

    public string Name { get; private set; }
    /// <summary>
    /// Height within its block; Update adds the block's base height to this to get the element's
    /// height in the world.
    /// </summary>
    public float Y { get; set; }
}

/// <summary>
/// Only x and y of the position are kept, since elements are always placed at z 0.
/// </summary>
[Serializable]
public class PositionMemento : IMemento
{
    public PositionMemento(Vector3 position)
    {
        this.x = position.x;
        this.y = position.y;
    }

    public float x { get; private set; }
    public float y { get; private set; }
}

/// <summary>
/// Motion settings copied onto the MovableEntity component of a spawned element; StartX and StartY
/// replace its plain position.
/// </summary>
[Serializable]
public class MovableEntityMemento : IMemento
{
    public MovableEntityMemento(float speed, SideType sideType, bool doHorizontalFlip, float paceUp, float paceDown, float startX, float startY)
    {
        this.Speed = speed;
        this.SideType = sideType;
        this.DoHorizontalFlip = doHorizontalFlip;
        this.PaceUp = paceUp;
        this.PaceDown = paceDown;
        this.StartX = startX;
        this.StartY = startY;
    }
    public float Speed { get; private set; }
    public SideType SideType { get; private set; }
    public bool DoHorizontalFlip { get; private set; }
    public float PaceUp { get; private set; }
    public float PaceDown { get; private set; }
    public float StartX { get; private set; }
    public float StartY { get; private set; }
}

/// <summary>
/// Endless enumerator of level numbers from 1 to 10, drawn at random with weights that move toward
/// higher levels as more values are taken.
/// </summary>
public class PercentageLevelsProgression : System.Collections.IEnumerator, IDisposable, IEnumerator<int>
{
    private int current;
    private int times;
    private int level;

    private System.Random rnd;
    private IList<int> numberOfTimes;
    private IList<IList<float>> progression;
    /// <summary>
    /// How many draws each progression row gives before the next row is used; the last entry is
    /// int.MaxValue, so level never passes 9, the last row.
    /// </summary>
    private IList<int> NumberOfTimes
    {
        get
        {
            if (numberOfTimes == null)
                numberOfTimes = new int[] { 2, 2, 4, 6, 20, 20, 20, 20, 20, int.MaxValue };

            return numberOfTimes;
        }
    }

    /// <summary>
    /// Row n gives the chance of each level index at step n; every row sums to 1.
    /// </summary>
    private IList<IList<float>> Progression
    {
        get
        {
            if (progression == null)
            {
                progression = new List<IList<float>>();
                progression.Add(new float[] { 1f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f });
                progression.Add(new float[] { 0f, 1f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f });
                progression.Add(new float[] { 0f, .4f, .6f, 0f, 0f, 0f, 0f, 0f, 0f, 0f });
                progression.Add(new float[] { 0f, .2f, .3f, .5f, 0f, 0f, 0f, 0f, 0f, 0f });
                progression.Add(new float[] { 0f, 0f, 0.2f, .3f, .5f, 0f, 0f, 0f, 0f, 0f });
                progression.Add(new float[] { 0f, 0f, 0f, 0.2f, .3f, .5f, 0f, 0f, 0f, 0f });
                progression.Add(new float[] { 0f, 0f, 0f, 0.1f, 0.2f, 0.2f, 0.5f, 0f, 0f, 0f });
                progression.Add(new float[] { 0f, 0f, 0f, 0f, 0.1f, 0.2f, 0.2f, 0.5f, 0f, 0f });
                progression.Add(new float[] { 0f, 0f, 0f, 0f, 0f, 0.1f, 0.2f, 0.2f, 0.5f, 0f });
                progression.Add(new float[] { 0f, 0f, 0f, 0f, 0f, 0f, 0.1f, 0.2f, 0.2f, 0.5f });
            }

            return progression;
        }
    }

    public PercentageLevelsProgression()
    {
        rnd = new System.Random();
        Reset();
    }

    object System.Collections.IEnumerator.Current
    {
        get
        {
            return this.current + 1;
        }
    }

    /// <summary>
    /// Index 0 to 9 is returned as 1 to 10, so index 0 of Manager.Levels is never picked here.
    /// </summary>
    int IEnumerator<int>.Current
    {
        get
        {
            return this.current + 1;
        }
    }

    /// <summary>
    /// Splits 0 to 1 into consecutive intervals, one per nonzero weight, and keeps the index whose
    /// interval holds the random number; if none matches, current keeps its last value.
    /// </summary>
    public bool MoveNext()
    {
        float percentage = (float)rnd.NextDouble();
        float ini = -1.0f;
        // Example for row 2 (0, .4, .6): index 0 has no weight and ini moves from -1 to 0, then
        // 0.3 falls in (0, .4] and gives index 1, while 0.7 falls in (.4, 1] and gives index 2.
        for (int i = 0; i < Progression[level].Count; i++)
        {
            if (Progression[level][i] > 0f && percentage > ini &&
                percentage <= ini + Progression[level][i])
            {
                current = i;
                break;
            }

            ini = Math.Max(0.0f, ini) + Progression[level][i];
        }

        // The draw above uses the old row; with NumberOfTimes 2 the third call brings times to 3,
        // which passes 2, so the fourth call uses the next row.
        times++;
        if (times > NumberOfTimes[level])
        {
            times = 0;
            level++;
        }

        // Always true, so the sequence never ends.
        return true;
    }

    /// <summary>
    /// Resets only the step counters; current keeps its last value.
    /// </summary>
    public void Reset()
    {
        times = 0;
        level = 0;
    }

    public void Dispose()
    {
    }
}

public class LevelLoader : MonoBehaviour
{
    public GameObject platformSolid;
    public GameObject movablePlatform;
    public GameObject treeSpring;
    public GameObject netSpring;
    public GameObject rocket;
    public GameObject eagleRocket;
    public GameObject shieldIcon;
    public GameObject breakablePlatform;
    public GameObject vulture;
    public GameObject cloud;
    public GameObject rocketBox;
    public GameObject eagleBox;
    public GameObject shieldIconBox;
    public GameObject vultureFeathers;
    public GameObject dashTargetPrefab;
    public GameObject spiderPrefab;
    public GameObject spiderBloodPrefab;
    public GameObject treeSpringLeaves;
    public GameObject coin;
    public GameObject cactus;
    string nextLevel = null;
    string currentLevel = null;
    float lastBaseY;
    float baseY;
    /// <summary>
    /// Elements below this height may be skipped in Update, and bonus blocks are not chosen while
    /// the goat is below it.
    /// </summary>
    float IgnoreHeight { get; set; }
    double IgnoreHeightProbability { get; set; }
    bool IgnoreHeightIsCannon { get; set; }
    public void SetIgnoreHeight(float ignoreHeight, double ignoreHeightProbability, bool ignoreHeightIsCannon)
    {
        this.IgnoreHeight = ignoreHeight;
        this.IgnoreHeightProbability = ignoreHeightProbability;
        this.IgnoreHeightIsCannon = ignoreHeightIsCannon;

    }
    Cannon cannon;
    public string lastBlock = null;

    /// <summary>
    /// Pool of inactive objects, keyed by the name without the "(Clone)" suffix; Create takes from
    /// it and Dispose returns to it.
    /// </summary>
    public System.Collections.Generic.IDictionary<string, System.Collections.Generic.Queue<GameObject>> buffer = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Queue<GameObject>>();
    IDictionary<string, GameObject> mapper;
    /// <summary>
    /// Built on first use from the inspector fields; Create throws for a name that is not a key
    /// here, unless the name is DashTarget.
    /// </summary>
    IDictionary<string, GameObject> Mapper
    {
        get
        {
            if (mapper == null)
            {
                mapper = new Dictionary<string, GameObject>();

                mapper.Add("Platform_Solid", platformSolid);
                mapper.Add("TreeSpring", treeSpring);
                mapper.Add("NetSpring", netSpring);
                mapper.Add("Rocket", rocket);
                mapper.Add("EagleRocket", eagleRocket);
                mapper.Add("Movable_Platform", movablePlatform);
                mapper.Add("Shield_Icon", shieldIcon);
                mapper.Add("Breakable_Platform", breakablePlatform);
                mapper.Add("Vulture", vulture);
                mapper.Add("Cloud", cloud);
                mapper.Add("RocketBox", rocketBox);
                mapper.Add("EagleBox", eagleBox);
                mapper.Add("Shield_IconBox", shieldIconBox);
                mapper.Add("VultureFeathers", vultureFeathers);
                mapper.Add("Spider", spiderPrefab);
                mapper.Add("SpiderBlood", spiderBloodPrefab);
                mapper.Add("TreeSpringLeaves", treeSpringLeaves);
                mapper.Add("Coin", coin);
                mapper.Add("Cactus", cactus);
            }

            return mapper;
        }
    }

    GameObject gameOver;
    public GameObject gameOverPrefab;
    /// <summary>
    /// Every read shows the screen again by activating the object and each direct child, which
    /// CreateGameOver left inactive.
    /// </summary>
    public GameObject GameOver
    {
        get
        {
            this.gameOver.SetActive(true);
            for (int i = 0; i < this.gameOver.transform.GetChildCount(); i++)
                this.gameOver.transform.GetChild(i).gameObject.SetActive(true);

            return gameOver;
        }
    }
    GameObject hud;
    GameObject dashTarget;
    IEnumerator<int> PercentageLevelsProgression = new PercentageLevelsProgression();
    /// <summary>
    /// Whenever level 0 holds any block it is chosen every time and the progression does not
    /// advance.
    /// </summary>
    int NextLevel()
    {
        if (Manager.Levels[0].Count > 0)
            return 0;

        PercentageLevelsProgression.MoveNext();
        return PercentageLevelsProgression.Current;
    }

    /// <summary>
    /// Pending elements in the order their blocks listed them, each paired with the base height of
    /// its block.
    /// </summary>
    Queue<KeyValuePair<float, ElementMemento>> queue = new Queue<KeyValuePair<float, ElementMemento>>();
    System.Random rnd = new System.Random((int)System.DateTime.Now.Ticks);
    /// <summary>
    /// The HUD stays inactive while everything is built and is turned on only after the first
    /// elements exist.
    /// </summary>
    void Start()
    {
        Manager.Initialize();

        cannon = GameObject.Find("Cannon").GetComponent<Cannon>();
        // With cannons enabled and at least one owned the cannon goes off; in every other case it
        // is removed.
        bool useCannons = PlayerPrefs.GetInt(PlayerPrefsKeys.UseCannons.ToString(), 1) == 1 ? true : false;
        int cannons = PlayerPrefs.GetInt(PlayerPrefsKeys.Cannons.ToString(), 0);
        if (useCannons)
        {
            if (cannons > 0)
                cannon.Explode();
            else
                Destroy(cannon.gameObject);
        }
        else
            Destroy(cannon.gameObject);

        hud = GameObject.Find("HUD_Camera");
        hud.SetActive(false);

        fadeInBackground = GameObject.Find("FadeInBackground").GetComponent<PackedSprite>();

        this.CreateGameOver();
        this.WillHaveSound();
        PreInstantiante();
        InstantiateBlock(GetBlock(NextLevel()));

        // The first spawn reaches two screen heights above the goat, further than the 0.65 used in
        // Update, so the opening view is filled.
        while (queue.Count > 0 && queue.Peek().Value.Y + queue.Peek().Key < GameObject.Find("Goat").transform.position.y + Manager.ScreenHeight * 2)
            InstantiateElement(queue.Dequeue());

        hud.SetActive(true);
    }

    private void WillHaveSound()
    {
        bool value = PlayerPrefs.GetInt(PlayerPrefsKeys.IsMute.ToString(), 0) == 1;
        AudioListener.volume = value ? 0 : 1;
    }

    /// <summary>
    /// Built once, off screen at y -1000, with its parts registered to its own sprite manager; the
    /// background draws on layer 0, below the buttons and text field on layer 1.
    /// </summary>
    private void CreateGameOver()
    {
        this.gameOver = (GameObject)Instantiate(
            this.gameOverPrefab, new Vector3(0, -1000, 0), Quaternion.identity);

        SpriteManager manager = this.gameOver.transform.Find(
            "GUI_SpriteManager").GetComponent<SpriteManager>();

        PackedSprite background = this.gameOver.transform.Find(
            "Background").GetComponent<PackedSprite>();

        background.manager = manager;
        background.Managed = true;
        background.drawLayer = 0;
        manager.AddSprite(background);

        UIButton button = this.gameOver.transform.Find(
            "RetryButton").GetComponent<UIButton>();

        button.scriptWithMethodToInvoke = this.gameOver.GetComponent<GameOver>();
        button.manager = manager;
        button.Managed = true;
        button.drawLayer = 1;
        manager.AddSprite(button);

        button = this.gameOver.transform.Find(
            "MenuButton").GetComponent<UIButton>();
        button.scriptWithMethodToInvoke = this.gameOver.GetComponent<GameOver>();
        button.manager = manager;
        button.Managed = true;
        button.drawLayer = 1;
        manager.AddSprite(button);

        UITextField textBox = this.gameOver.transform.Find(
            "NameTextField").GetComponent<UITextField>();
        textBox.manager = manager;
        textBox.Managed = true;
        textBox.drawLayer = 1;
        manager.AddSprite(textBox);

        // Left inactive with its children until the GameOver property is read.
        this.gameOver.SetActive(false);
        for (int i = 0; i < this.gameOver.transform.GetChildCount(); i++)
            this.gameOver.transform.GetChild(i).gameObject.SetActive(false);

    }

    /// <summary>
    /// Creates every listed item and returns each to the pool at once, so later Create calls
    /// dequeue instead of instantiating.
    /// </summary>
    private void PreInstantiante()
    {
        dashTarget = (GameObject)Instantiate(dashTargetPrefab, new Vector3(0, -1000, 0), Quaternion.identity);
        dashTarget.SetActive(false);

        IList<string> preInstantiateItens = Manager.PreInstantiateItens;
        IList<GameObject> all = new List<GameObject>();
        foreach (string name in preInstantiateItens)
            all.Add(Create(name));

        // Children of ExplodeBox objects are turned off as well, so no explosion is left active in
        // a pooled box.
        foreach (GameObject go in all)
        {
            if (go.tag == "ExplodeBox")
                for (int i = 0; i < go.transform.GetChildCount(); i++)
                {
                    GameObject explosion = go.transform.GetChild(i).gameObject;
                    explosion.SetActive(false);
                }
            go.SetActive(false);
            Dispose(go);
        }
    }

    /// <summary>
    /// Picks a random block of the level, redrawing while any rule fails: no four-letter (bonus)
    /// block while the goat is below IgnoreHeight, no repeat of the last block outside level 0, and
    /// never two bonus blocks in a row.
    /// </summary>
    Block GetBlock(int level)
    {
        Block b = Manager.Levels[level][rnd.Next(Manager.Levels[level].Count)];
        while ((b.Name.Length == 4 && IgnoreHeight > Manager.Goat.Y) ||
            (level != 0 && lastBlock == b.Name) ||
            (b.Name.Length == 4 && lastBlock.Length == 4))
            b = Manager.Levels[level][rnd.Next(Manager.Levels[level].Count)];

        lastBlock = b.Name;
        return b;
    }

    /// <summary>
    /// Queues the block's elements without creating them.
    /// </summary>
    void InstantiateBlock(Block block)
    {
        // After this currentLevel names the block queued before this one, which is the block the
        // goat is climbing through when Update tests it.
        currentLevel = nextLevel;
        nextLevel = block.Name;

        IList<IMemento> mementos = block.Mementos;
        foreach (IMemento m in mementos)
            if (m is ElementMemento)
            {
                ElementMemento memento = (ElementMemento)m;
                queue.Enqueue(new KeyValuePair<float, ElementMemento>(baseY, memento));
            }

        // lastBaseY is the base of this block; once the goat passes it Update queues the next
        // block. Example: with a base of 0 and TopY 20, the next block starts at 20.
        lastBaseY = baseY;
        baseY += block.TopY;
    }
    //The background for the fading background
    PackedSprite fadeInBackground;
    //The speed of which the fade occurs
    float fadeSpeed = .8f;
    float alpha = 1.0f;
    /// <summary>
    /// Spawns only elements still above the goat minus half the screen height; one that fails, such
    /// as one lacking a PositionMemento, is logged with its name and skipped.
    /// </summary>
    void InstantiateElement(KeyValuePair<float, ElementMemento> kvp)
    {
        try
        {
            PositionMemento position = (PositionMemento)kvp.Value.Mementos[typeof(PositionMemento)];
            if ((kvp.Key + position.y) > Manager.Goat.Y - Screen.height / 2)
            {
                GameObject go = Create(kvp.Value.Name);
                go.SetActive(true);
                go.transform.position = new Vector3(position.x, kvp.Key + position.y, 0);

                if (kvp.Value.Mementos.ContainsKey(typeof(MovableEntityMemento)))
                {
                    MovableEntityMemento mem = (MovableEntityMemento)
                        kvp.Value.Mementos[typeof(MovableEntityMemento)];

                    MovableEntity me = go.GetComponent<MovableEntity>();
                    me.speed = mem.Speed;
                    me.sideType = mem.SideType;
                    me.doHorizontalFlip = mem.DoHorizontalFlip;
                    me.paceUp = mem.PaceUp;
                    me.paceDown = mem.PaceDown;
                    // A movable element starts from its own start point, not from the
                    // PositionMemento.
                    go.transform.position = new Vector3(mem.StartX, kvp.Key + mem.StartY, 0);
                }
                // Pooled objects are reused, so each gets the chance to reinitialize after being
                // placed.
                go.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
            }
        }
        catch (Exception ee)
        {
            Debug.Log(kvp.Value.Name + ee);
        }
    }

    /// <summary>
    /// Only the front of the queue is checked, so elements spawn in queue order and the loop stops
    /// at the first one still above scope.
    /// </summary>
    void Update()
    {
        FadeIn();
        float goat = Manager.Goat.Y;
        float scope = goat + Manager.ScreenHeight * .65f;


        while (queue.Count > 0 && queue.Peek().Value.Y + queue.Peek().Key < scope)
        {
            string name = queue.Peek().Value.Name;
            // Below IgnoreHeight, outside a bonus block, an element is dropped when the random
            // roll is above IgnoreHeightProbability; shields, eagle rockets and rockets are always
            // dropped there.
            if (IgnoreHeight > queue.Peek().Value.Y + queue.Peek().Key &&
                currentLevel.Length != 4)//not in a bonus level
            {
                if (rnd.NextDouble() > IgnoreHeightProbability ||
                    name == "Shield_Icon" ||
                    name == "EagleRocket" ||
                    name == "Rocket")
                {
                    queue.Dequeue();
                    continue;
                }
            }

            InstantiateElement(queue.Dequeue());
        }
        // Adds at most one block per frame.
        if (goat > lastBaseY)
            InstantiateBlock(GetBlock(NextLevel()));
    }

    /// <summary>
    /// DashTarget is one shared object and is never pooled; a new instance has its "(Clone)" suffix
    /// removed so its name matches the pool key.
    /// </summary>
    public GameObject Create(string name)
    {
        if (name == "DashTarget")
            return dashTarget;

        if (!buffer.ContainsKey(name))
            buffer[name] = new Queue<GameObject>();

        if (buffer[name].Count > 0)
            return buffer[name].Dequeue();

        GameObject go = (GameObject)GameObject.Instantiate(
            Mapper[name], Vector3.zero, Quaternion.identity);
        go.name = go.name.Replace("(Clone)", string.Empty);
        // Every instance created here is tracked so Clean can destroy it later, pooled or not.
        cleanQueue.Enqueue(go);

        return go;
    }
    Queue<GameObject> cleanQueue = new Queue<GameObject>();

    /// <summary>
    /// Does not deactivate the object; callers do that before returning it.
    /// </summary>
    public void Dispose(GameObject go)
    {
        string goName = go.name.Replace("(Clone)", string.Empty);

        if (!buffer.ContainsKey(goName))
            buffer[goName] = new Queue<GameObject>();

        buffer[goName].Enqueue(go);
    }
    /// <summary>
    /// A four-letter block name marks a bonus level.
    /// </summary>
    public bool IsCurrentLevelBouns
    {
        get
        {
            return currentLevel.Length == 4;
        }
    }

    public string getCurrentLevel()
    {
        return currentLevel;
    }

    /// <summary>
    /// Alpha drops by fadeSpeed per second, so the fade from 1 takes 1.25 seconds, and the
    /// background is destroyed once it reaches 0.
    /// </summary>
    public void FadeIn()
    {
        if (alpha > 0f)
        {
            alpha += -1.0f * fadeSpeed * Time.deltaTime;
            //Change the alpha over time until we are transparent
            alpha = Mathf.Clamp01(alpha);
            //Set the background to the current color
            fadeInBackground.SetColor(new Color(fadeInBackground.color.r,
                fadeInBackground.color.g, fadeInBackground.color.b, alpha));
            fadeInBackground.transform.position = fadeInBackground.transform.position;
            if (alpha <= 0)
                Destroy(fadeInBackground.gameObject);
        }
    }

    /// <summary>
    /// Destroys every object Create has instantiated; the pool still holds references to them.
    /// </summary>
    public void Clean()
    {
        while (cleanQueue.Count > 0)
            Destroy(cleanQueue.Dequeue());
    }
}
