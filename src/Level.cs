/*
 * Keeps the list of LevelElement objects that make up the course, and shares it through a static
 * field. Awake creates the list and indexes the shape templates by name. In challenge mode, Start
 * reads an XML file into elements: it resolves absolute and relative heights, keeps only those
 * inside the challenge window, and adds level labels and a column of coins. Every frame that no
 * popup is showing, Update initializes new elements and drops those above y 25. Outside tutorial
 * mode it then refills the list with random moving blocks, each paired with a coin.
 * GetToNearestPlatform shifts every element so the nearest non-coin one lines up with the current
 * height.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;


public class Level : MonoBehaviour 
{
    /// <summary>
    /// Margin added to each side of the challenge window. It is also the height of the first
    /// generated block and the offset used when snapping to a platform.
    /// </summary>
    private const float HEIGHT_OVERHANG = 10;
    /// <summary>
    /// Width of tutorial text, and the distance that places the next-level label below the window's
    /// end.
    /// </summary>
    private const float NEXT_LEVEL_OFFSET = 18f;

    private const int FIRST_ELEMENT_HEIGHT = 10;
    /// <summary>
    /// Used for the block size, position range and gap step. In integer division DEFAULT_GAP_SIZE /
    /// 2 is 2.
    /// </summary>
    private const int DEFAULT_GAP_SIZE = 4;

    /// <summary>
    /// Assigned the same list as m_arrElements in Awake, so the static GetToNearestPlatform can
    /// reach the latest instance's elements.
    /// </summary>
    public static List<LevelElement> Elements;


    // References
    public GameObject LevelElementTemplate;
    public GameObject[] ShapeTemplates;

    private List<LevelElement> m_arrElements;
    private Dictionary<string, GameObject> m_arrShapeTemplates;
    /// <summary>
    /// The last generated block. It stays null until the first AddNewElement, which chooses the
    /// starting height from it.
    /// </summary>
    private LevelElement m_objLastElement;
    private int m_nNextHeight = -15;
    
    public static float[] TutorialTextHeights = new float[] {5, 8, 15};
    public static float[] TutorialTextPositions = new float[] {.5f, 2, .5f};

    // Use this for initialization
    public void Awake()
    {
        m_arrElements = Elements = new List<LevelElement>();
        m_arrShapeTemplates = new Dictionary<string, GameObject>();
        foreach (GameObject shape in ShapeTemplates)
        {
            // Dictionary.Add throws ArgumentException if two templates share a name.
            m_arrShapeTemplates.Add(shape.name, shape);
        }
    }

    public void Start()
    {
        // Without challenge data no file is read, and the list fills only from Update's random
        // generation.
        if (MainLogic.ChallengeData != null)
        {
            ParseXml(MainLogic.ChallengeData.File);
        }
    }

    private LevelElement AddTutorialText(string text, float height, float position)
    {
        GameObject obj = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement elem = obj.GetComponent<LevelElement>();

        elem.Height = height;
        elem.Position = position;
        elem.Type = LevelElement.ElementType.Text;
        elem.Text = text;
        // No TextTemplate is set here, unlike the level labels in AddBoundaryElements.
        elem.Scale = new Vector2(NEXT_LEVEL_OFFSET, 1);
        m_arrElements.Add(elem);

        return elem;
    }


    private void ParseXml(string path)
    {
        // The path is a Resources path. If no asset is found, textAsset is null and reading its
        // text throws.
        TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(textAsset.text);

        // Max height if written
        if (xmlDocument.ChildNodes[0].Attributes["END"] != null)
        {
            // An END attribute on the first node overrides MainLogic.MaxHeight.
            MainLogic.MaxHeight = int.Parse(xmlDocument.ChildNodes[0].Attributes["END"].Value);
        }
        
        float multiplier = 1f;
        if( SkinManager.HasVar("HEIGHT_MULTIPLIER"))
        {
            // Parsed with the invariant culture so "1.5" reads the same in any locale.
            multiplier = float.Parse(SkinManager.GetVar("HEIGHT_MULTIPLIER"), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        // Challenge parameters
        float start = 0, end = MainLogic.MaxHeight;
        if (MainLogic.ChallengeData != null)
        {
            // Widens the window by HEIGHT_OVERHANG on each side. For example, StartingPoint 50 and
            // EndPoint 100 give 40..110.
            start = MainLogic.ChallengeData.StartingPoint - HEIGHT_OVERHANG;
            end = MainLogic.ChallengeData.EndPoint + HEIGHT_OVERHANG;

            AddBoundaryElements(start, end);
        }

        // Relative heights chain from 0 through the whole file, whatever the window.
        float prevHeight = 0;

        foreach (XmlNode node in xmlDocument.ChildNodes[0].ChildNodes)
        {
            if (node.Name == "element")
            {
                string heightStr = node.Attributes["HEIGHT"].Value;
                float height = 0f;
                
                // "+n" adds n times the multiplier to the previous height, and "=" repeats it. Any
                // other value is absolute and is scaled only when positive. With multiplier 2, the
                // sequence "10", "+3", "=", "-5" yields 20, 26, 26, -5.
                if (heightStr[0] == '+')
                {
                    height = prevHeight + float.Parse(heightStr.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture) * multiplier;
                }
                else if( heightStr[0] == '=' )
                {
                    height = prevHeight;
                }
                else
                {
                    height = float.Parse(heightStr, NumberStyles.Float, CultureInfo.InvariantCulture);
                    height *= height > 0 ? multiplier : 1;
                }

                // Set before the window check. Moving it after the continue would make later "+"
                // heights ignore the skipped elements.
                prevHeight = height;

                

                // Skip unsuited elements
                if (height < start || height > end)
                {
                    continue;
                }

                // Add to Levels
                
                GameObject obj = Instantiate(LevelElementTemplate) as GameObject;
                LevelElement elem = obj.GetComponent<LevelElement>();

                // Only HEIGHT and TYPE are required. Each other attribute, when absent, leaves the
                // element's own default.
                elem.Height = height;
                
                if (node.Attributes["POSITION"] != null)
                {
                    elem.Position = float.Parse(node.Attributes["POSITION"].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                }

                if (node.Attributes["TXTCOLOR"] != null)
                {
                    elem.TextColor = node.Attributes["TXTCOLOR"].Value;
                }

                if (node.Attributes["TXTALIGN"] != null)
                {
                    elem.TextAlign = node.Attributes["TXTALIGN"].Value;
                }

                if (node.Attributes["SPEED"] != null)
                {
                    elem.Speed = float.Parse(node.Attributes["SPEED"].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                }

                if (node.Attributes["PERIOD"] != null)
                {
                    elem.Period = float.Parse(node.Attributes["PERIOD"].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                }

                if (node.Attributes["RADIUS"] != null)
                {
                    elem.Radius = float.Parse(node.Attributes["RADIUS"].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                }

                if (node.Attributes["ROTATING"] != null)
                {
                    elem.Rotating = bool.Parse(node.Attributes["ROTATING"].Value);
                }

                if (node.Attributes["NOSHADOW"] != null)
                {
                    elem.NoShadow = bool.Parse(node.Attributes["NOSHADOW"].Value);
                }

                if (node.Attributes["CLOCKWISE"] != null)
                {
                    elem.ClockWise = bool.Parse(node.Attributes["CLOCKWISE"].Value);
                }

                if (node.Attributes["COLOR"] != null)
                {
                    elem.ElementColor = int.Parse(node.Attributes["COLOR"].Value);
                }

                if (node.Attributes["SCALE"] != null)
                {
                    string[] values = node.Attributes["SCALE"].Value.Split(',');
                    // SCALE is "x" or "x,y", and y defaults to 1 when omitted.
                    elem.Scale = new Vector2(float.Parse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture),
                                             values.Length > 1 ? float.Parse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture) : 1);
                }

                if (node.Attributes["PARAMS"] != null)
                {
                    string[] values = node.Attributes["PARAMS"].Value.Split(',');
                    // PARAMS must hold two comma-separated numbers, or indexing values[1] throws.
                    elem.Params = new Vector2(float.Parse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture),
                                              float.Parse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture));
                }

                if (node.Attributes["TEMPLATE"] != null)
                {
                    string templateName = node.Attributes["TEMPLATE"].Value;
                    // Unknown template names are ignored, and no ShapeTemplate is set here.
                    if (m_arrShapeTemplates.ContainsKey(templateName))
                    {
                        GameObject template = m_arrShapeTemplates[templateName];
                        int signX = template.transform.localScale.x < 0? -1 : 1;
                        int signY = template.transform.localScale.y < 0? -1 : 1;

                        elem.ShapeTemplate = template;
                        Vector2 scale = elem.transform.localScale;
                        // A negative template scale mirrors the element on that axis. For example,
                        // template scale (-1, 2) flips only x.
                        elem.transform.localScale = new Vector2( scale.x * signX, scale.y * signY );
                    }
                }

                if (node.Attributes["TEXT"] != null)
                {
                    string text = node.Attributes["TEXT"].Value;
                    
                    // local variable
                    if( text[0] == '$' )
                    {
                        // A text beginning with '$' is a PlayerPrefs key whose stored string
                        // replaces it, or "0" if the key is not set.
                        text = PlayerPrefs.GetString(text, "0");
                    }
                    
                    elem.Text = text;
                }

                if (node.Attributes["TEXTURE"] != null)
                {
                    elem.Texture = Resources.Load<Sprite>(node.Attributes["TEXTURE"].Value);
                }

                if (node.Attributes["MOVEMENT"] != null)
                {
                    // Parsing ignores case, and an unknown name throws ArgumentException.
                    elem.Movement = (LevelElement.MovementType)Enum.Parse(typeof(LevelElement.MovementType),
                                                                         node.Attributes["MOVEMENT"].Value, true);
                }

                elem.Type = (LevelElement.ElementType)Enum.Parse(typeof(LevelElement.ElementType),
                                                                 node.Attributes["TYPE"].Value, true);
                
                m_arrElements.Add(elem);
            }
        }
    }


    public void Add(LevelElement elem)
    {
        GameObject obj = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement newElem = obj.GetComponent<LevelElement>();

        // The passed element is copied into a new instance, so the caller's object is never stored
        // in the list.
        newElem.CopyFrom(elem);
        m_arrElements.Add(newElem);
    }


    private void AddNewElement()
    {
        GameObject obj = Instantiate(LevelElementTemplate) as GameObject;

        LevelElement elem = obj.GetComponent<LevelElement>();

        // The gap grows as IncreasingYSpeed falls. For speed 0.1, 1/0.1 - 5 = 5, then 5/2 + 2 =
        // 4.5.
        float randomGap = 1f/MainLogic.IncreasingYSpeed - 5;
        randomGap = (randomGap)/2 + 2;

        // Integer Random.Range excludes the max, giving 0..4, and 0 takes the default branch.
        int randomMovement = UnityEngine.Random.Range(0, 5);

        // The first block sits at HEIGHT_OVERHANG, or HEIGHT_OVERHANG above the current height
        // right after the tutorial. Later blocks sit randomGap*4 above the last one, plus up to
        // randomGap more outside tutorial mode. For example, a gap of 4.5 adds 18 to 22.5.
        elem.Height = m_objLastElement == null
                        ? !MainLogic.JustCompletedTutorial
                              ? HEIGHT_OVERHANG
                              : MainLogic.CurrentHeight + HEIGHT_OVERHANG
                        : m_objLastElement.Height + randomGap*DEFAULT_GAP_SIZE + (MainLogic.TutorialMode ? 0 : UnityEngine.Random.Range(0, randomGap));

        // The integer range gives 0..3, so positions run -6.8, -5.8, -4.8 or -3.8.
        elem.Position = -.8f - 6 + UnityEngine.Random.Range(0, DEFAULT_GAP_SIZE);
        elem.Scale = new Vector2(DEFAULT_GAP_SIZE, DEFAULT_GAP_SIZE);
        elem.ShapeTemplate = m_arrShapeTemplates["Rectangle"];

        switch (randomMovement)
        {
            default:
                elem.Movement = LevelElement.MovementType.Ease;
                break;
            case 1:
                elem.Movement = LevelElement.MovementType.Linear;
                break;
            case 2:
                elem.Movement = LevelElement.MovementType.Bounce;
                break;
            case 3:
                elem.Movement = LevelElement.MovementType.Back;
                break;
            case 4:
                elem.Movement = LevelElement.MovementType.Elastic;
                break;
        }

        // The integer range gives 0 or 1, so speed is 0.7 or 1.7.
        elem.Speed = .7f + UnityEngine.Random.Range(0, 2);
        // With integer division the params come out as (2.2, 8).
        elem.Params = new Vector2(DEFAULT_GAP_SIZE / 2 + .2f, DEFAULT_GAP_SIZE * 2);
        elem.Type = LevelElement.ElementType.MovingBlock;
        m_arrElements.Add(elem);

        m_objLastElement = elem;

        // Add coin

        obj = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement coin = obj.GetComponent<LevelElement>();

        coin.Height = elem.Height;
        // The coin shares the block's height, at position -2.
        coin.Position = 0 - DEFAULT_GAP_SIZE/2;
        coin.Scale = new Vector2(1, 1);
        coin.ShapeTemplate = m_arrShapeTemplates["Coin"];
        coin.Type = LevelElement.ElementType.Coin;
        coin.Params = new Vector2(0 - DEFAULT_GAP_SIZE / 2, 1.5f);
        coin.Movement = LevelElement.MovementType.Ease;
        coin.Speed = .8f;
        m_arrElements.Add(coin);
    }

    private void AddBoundaryElements(float start, float end)
    {
        GameObject obj;

        // Current Level
        if (MainLogic.ChallengeData.Index != 0)
        {
            obj = (GameObject) Instantiate(LevelElementTemplate);
            LevelElement elem = obj.GetComponent<LevelElement>();

            elem.Height = start + .5f;
            elem.Type = LevelElement.ElementType.Text;
            elem.Text = "LEVEL".L() + " " + MainLogic.ChallengeData.Index;
            elem.Scale = new Vector2(30, 1);
            elem.TextTemplate = LevelElementTemplate.GetComponent<LevelElement>().TextTemplate;
            elem.TextAlign = "left";
            m_arrElements.Add(elem);
        }

        // Next Level
        obj = (GameObject) Instantiate(LevelElementTemplate);
        LevelElement elem2 = obj.GetComponent<LevelElement>();

        // With EndPoint 100 the window ends at 110, so the label sits at 110 - 18 + 1 = 93.
        elem2.Height = end - NEXT_LEVEL_OFFSET + 1;
        elem2.Type = LevelElement.ElementType.Text;
        elem2.Text = "LEVEL".L() + " " + (MainLogic.ChallengeData.Index + 1);
        elem2.Scale = new Vector2(30, 1);
        elem2.TextTemplate = LevelElementTemplate.GetComponent<LevelElement>().TextTemplate;
        elem2.TextAlign = "left";
        m_arrElements.Add(elem2);

        // Add coins
        if( SkinManager.HasVar("COINS") && !bool.Parse(SkinManager.GetVar("COINS")) )
        {
            return;
        }

        float multiplier = 1f;
        if( SkinManager.IsLoaded() && SkinManager.HasVar("HEIGHT_MULTIPLIER"))
        {
            multiplier = float.Parse(SkinManager.GetVar("HEIGHT_MULTIPLIER"), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        GameObject coinTemplate = m_arrShapeTemplates["Coin"];

        // Coins start 5 above the window start and step 5 times the multiplier, below end. A
        // 40..110 window with multiplier 1 gives 45, 50, … 105, thirteen coins.
        for (float i = start + 5; i < end; i += 5*multiplier)
        {
            obj = (GameObject)Instantiate(LevelElementTemplate);
            LevelElement coin = obj.GetComponent<LevelElement>();

            coin.Height = i;
            coin.Type = LevelElement.ElementType.Coin;
            coin.Scale = new Vector2(1, 1);
            coin.ShapeTemplate = coinTemplate;
            coin.Params = new Vector2(-1.5f, 1.5f);
            coin.Movement = LevelElement.MovementType.Ease;
            coin.Speed = 2;
            m_arrElements.Add(coin);
        }
    }

    private void AddCoins()
    {
        if( SkinManager.HasVar("COINS") && !bool.Parse(SkinManager.GetVar("COINS")) )
        {
            return;
        }

        float multiplier = 1f;
        if( SkinManager.IsLoaded() && SkinManager.HasVar("HEIGHT_MULTIPLIER"))
        {
            multiplier = float.Parse(SkinManager.GetVar("HEIGHT_MULTIPLIER"), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        GameObject coinTemplate = m_arrShapeTemplates["Coin"];
        
        // With multiplier 1 this places coins at 0, 20, … 480, twenty-five of them.
        for (float i = 0; i < 500; i += 20*multiplier)
        {
            GameObject obj = (GameObject) Instantiate(LevelElementTemplate);
            LevelElement coin = obj.GetComponent<LevelElement>();

            coin.Height = i;
            coin.Type = LevelElement.ElementType.Coin;
            coin.Scale = new Vector2(1, 1);
            coin.ShapeTemplate = coinTemplate;
            coin.Params = new Vector2(-1.5f, 1.5f);
            coin.Movement = LevelElement.MovementType.Ease;
            coin.Speed = 2;
            m_arrElements.Add(coin);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // While a popup shows, nothing is initialized, removed or generated.
        if (PopupManager.IsShowing()) return;

        if (m_arrElements == null)
        {
            return;
        }

        List<LevelElement> arrToRemove = new List<LevelElement>();

        // Elements added since the last frame are initialized here before any removal check.
        foreach (LevelElement elem in m_arrElements)
        {
            if (!elem.IsInitialized())
            {
                elem.Init();
            }
        }

        // Removals are gathered first because changing a List during its own foreach throws
        // InvalidOperationException.
        foreach (LevelElement elem in m_arrElements)
        {
            if (elem != null)
            {
                // Unity's overloaded null check also treats destroyed objects as null, sending
                // them to removal. Elements whose world y is above 25 are removed as well.
                if (elem.transform.position.y > 25)
                {
                    arrToRemove.Add(elem);
                }
            }
            else
            {
                arrToRemove.Add(elem);
            }
        }

        foreach (LevelElement elem in arrToRemove)
        {
            m_arrElements.Remove(elem);
            
            // Remove object also
            if (elem != null)
            {
                Destroy(elem.gameObject);
            }
        }

        // Each AddNewElement adds a block and a coin, so 29 elements become 31 and the count can
        // end one above 30.
        while (m_arrElements.Count < 30 && !MainLogic.TutorialMode)
        {
            AddNewElement();
        }
    }

    /// <summary>
    /// Shifts every element by the signed distance from the current height to the nearest non-coin
    /// element's height minus HEIGHT_OVERHANG, so that element ends HEIGHT_OVERHANG ahead.
    /// </summary>
    public static void GetToNearestPlatform()
    {
        float minDelta = float.PositiveInfinity;

        foreach (LevelElement elem in Elements)
        {
            if (elem.Type == LevelElement.ElementType.Coin)
            {
                continue;
            }

            float delta = elem.Height - HEIGHT_OVERHANG - MainLogic.CurrentHeight;

            // Comparing absolute values finds the nearest element above or below the current
            // height. On ties the first one found stays.
            if (Mathf.Abs(delta) < Mathf.Abs(minDelta))
            {
                minDelta = delta;
            }
        }

        // With no non-coin elements the distance stays infinite and nothing is moved.
        if (!float.IsInfinity(minDelta))
        {
            foreach (LevelElement elem in Elements)
            {
                // Height drops by minDelta while world y rises by the same amount. For example,
                // with current height 20 and nearest height 35 the delta is 5, so that element's
                // height becomes 30.
                elem.Height -= minDelta;
                elem.transform.position = new Vector3(elem.transform.position.x, elem.transform.position.y + minDelta, elem.transform.position.z);
            }
        }
    }
}
