// The start's scene: builds the game screen in code, as the engine's scene file would, and runs
// it frame by frame on the engine stand-in. play/ and tests/ share it.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class GameScene
{
    public static string Screen;
    public static MainLogic Main;
    public static Poopy Player;
    public static Level Level;

    /// <summary>The challenge list that the level-select screen would offer.</summary>
    public static List<Challenge> LoadChallenges()
    {
        using (StreamReader reader = new StreamReader(Path.Combine(System.AppContext.BaseDirectory, "Resources", "challenges.xml")))
        {
            return (List<Challenge>)new XmlSerializer(typeof(List<Challenge>)).Deserialize(reader);
        }
    }

    /// <summary>
    /// Builds and starts the screen. The world is turned: gravity pulls along -X and the level
    /// scrolls along +Y, past the player standing at y 5 on floors whose top is at x 0.25.
    /// </summary>
    public static void Build(Challenge challenge, string screen)
    {
        Engine.Reset();
        Screen = screen;
        // Set first, as the level-select screen does: new level elements take its default colour.
        MainLogic.ChallengeData = challenge;
        Sprite rect = Resources.Load<Sprite>("rect");

        new GameObject("Main Camera").AddComponent<Camera>();

        GameObject poopy = new GameObject("Poopy");
        poopy.transform.position = new Vector3(1.25f, 5, 0);
        Player = poopy.AddComponent<Poopy>();
        Player.PhysicalPoopy = poopy.AddComponent<Rigidbody2D>();
        Player.BodyCollider2D = Box(poopy, 2, 1.5f, false);
        Player.PoopySprite = Child(poopy, "PoopySprite", 0).AddComponent<SpriteRenderer>();
        Player.DeadPoopySprite = Child(poopy, "DeadPoopySprite", 0).AddComponent<SpriteRenderer>();
        Player.Message = Text(Child(poopy, "Message", 0)).gameObject;
        Player.FootCollider = Detector(Child(poopy, "Feet", -1));
        Player.HeadCollider = Detector(Child(poopy, "Head", 1));

        GameObject purchase = new GameObject("PurchaseOverlay");
        purchase.AddComponent<PurchaseOverlay>().PauseButton = Child(purchase, "PauseButton", 0);
        OverlayManager overlays = new GameObject("Overlays").AddComponent<OverlayManager>();
        overlays.Overlays = new GameObject[] { purchase, new GameObject("ToolOverlay") };

        GameObject main = new GameObject("Main");
        Main = main.AddComponent<MainLogic>();
        Main.ScoreText = Text(new GameObject("ScoreText"));
        Main.ScoreTextShadow = Text(new GameObject("ScoreTextShadow"));
        Main.Energy = new GameObject("Energy").AddComponent<EnergyBar>();
        Main.Energy.EnergyMaxText = Text(new GameObject("EnergyMaxText"));

        RollingBackground roller = main.AddComponent<RollingBackground>();
        roller.TemplateBackground = Template("Floor", rect);
        roller.FloorCollider = Box(roller.TemplateBackground, 0.5f, 5.1f, false);

        Level = main.AddComponent<Level>();
        GameObject element = new GameObject("LevelElement");
        LevelElement template = element.AddComponent<LevelElement>();
        template.TextTemplate = Text(Template("Text", null));
        template.FontTemplate = new Font { name = "Font" };
        Engine.Template(element);
        Level.LevelElementTemplate = element;
        GameObject block = Template("Rectangle", rect), coin = Template("Coin", Resources.Load<Sprite>("coin"));
        Box(block, 1, 1, true);
        // Turned by the coin's rotation, the long side lies along X: coins at x -2 and 0 reach the body.
        Box(coin, 2, 10, true);
        Level.ShapeTemplates = new GameObject[] { block, coin };

        Engine.StartScene(screen);
    }

    /// <summary>Runs frames with the touch held or not; stops early once the screen is left.</summary>
    public static void Run(int frames, bool touch)
    {
        Input.SetButton("Fire1", touch);
        for (int i = 0; i < frames && !Left(); i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>The game has left this screen (for another, or to load this one again).</summary>
    public static bool Left()
    {
        return !Engine.Running;
    }

    /// <summary>What a player sees, on one line.</summary>
    public static string Status()
    {
        if (Left())
        {
            return string.Format("left for {0} | LastScore {1} | LastReward {2} | LastDistance {3} | CoinsToAdd {4} | DistanceToAdd {5}",
                Application.loadedLevelName, UserManager.LastScore, UserManager.LastReward, UserManager.LastDistance, UserManager.CoinsToAdd, UserManager.DistanceToAdd);
        }
        // The bar's foreground is its first child; its full width is 150.
        Transform bar = Main.Energy.transform.GetChild(0);
        string status = string.Format("frame {0} | {1} | height {2:F2} | speed {3:F2} | time {4:F2} | energy {5:F0}%{6} | score \"{7}\" x{8:F2} | coins {9}",
            Engine.FrameCount, Screen, MainLogic.CurrentHeight, MainLogic.IncreasingYSpeed, Time.timeScale, bar.localScale.x / 1.5f,
            bar.GetComponent<SpriteRenderer>().color.r == 1 ? " flashing" : "", Main.ScoreText.text, Main.ScoreText.transform.localScale.x, UserManager.GetCoins());
        string message = Player.Message.GetComponent<TextMesh>().text;
        if (Player.Message.renderer.enabled && message != "")
        {
            status += string.Format(" | message \"{0}\"", message.Replace("\n", " "));
        }
        if (PopupManager.IsShowing())
        {
            status += string.Format(" | popup \"{0}\" [{1}] buttons [{2}]", PopupManager.Title, string.Join(" / ", PopupManager.Texts), string.Join(" / ", PopupManager.Buttons));
        }
        return status + string.Format(" | player x {0:F2} | {1}", Player.transform.position.x, Player.IsDying() ? "dead" : "alive");
    }

    /// <summary>The level elements in view, one a line: type, height, position, and their shape or text.</summary>
    public static string Elements()
    {
        string lines = "";
        foreach (LevelElement element in Level.Elements)
        {
            if (element == null || !element.IsInitialized() || element.transform.position.y < -15 || element.transform.position.y > 25)
            {
                continue;
            }
            Vector3 p = element.transform.position;
            lines += string.Format("  {0} height {1:F1} at ({2:F2}, {3:F2})", element.Type, element.Height, p.x, p.y);
            if (element.Type == LevelElement.ElementType.Text)
            {
                lines += string.Format(" \"{0}\" with {1} shadow", element.Text, element.transform.childCount - 1);
            }
            else if (element.transform.childCount > 0)
            {
                SpriteRenderer shape = element.transform.GetChild(0).GetComponent<SpriteRenderer>();
                lines += string.Format(" turn {0:F0} scale {1:F2} colour {2}", shape.transform.rotation.eulerAngles.z, shape.transform.localScale.x, shape.color);
            }
            lines += "\n";
        }
        return lines;
    }

    private static GameObject Child(GameObject parent, string name, float x)
    {
        GameObject child = new GameObject(name);
        child.transform.position = parent.transform.position + new Vector3(x, 0, 0);
        child.transform.parent = parent.transform;
        return child;
    }

    private static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    private static CollisionDetector Detector(GameObject go)
    {
        Box(go, 0.4f, 1, true);
        return go.AddComponent<CollisionDetector>();
    }

    private static TextMesh Text(GameObject go)
    {
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<TextMesh>();
    }

    /// <summary>A prefab: kept out of the running scene, only copied.</summary>
    private static GameObject Template(string name, Sprite sprite)
    {
        GameObject go = new GameObject(name);
        if (sprite != null)
        {
            go.AddComponent<SpriteRenderer>().sprite = sprite;
        }
        Engine.Template(go);
        return go;
    }
}
