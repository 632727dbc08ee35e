/*
 * Level tests that start challenge runs by index. They check how a challenge's window of the level
 * is loaded, how a run ends, how each element type moves, and how text elements are changed and
 * copied. Of filters Level.Elements by type, and Shape reads the sprite of an element's first
 * child.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    private static LevelElement[] Of(LevelElement.ElementType type)
    {
        // The e != null check uses Unity's equality, which also drops destroyed elements still
        // held in the list.
        return Level.Elements.Where(e => e != null && e.Type == type).ToArray();
    }

    [Fact]
    public void ChallengeRunLoadsItsWindowAndWinsAtItsEnd()
    {
        // Challenge 2 starts at height 60 with an end of 130, and its first elements are loaded
        // from height 50 or 51, below the start.
        Game.Start(2);
        Game.Frames(2);
        Assert.Equal(60, MainLogic.CurrentHeight, 0);
        Assert.Equal(130, MainLogic.MaxHeight);
        // The camera takes BK_COLORS[6] while some sprite uses BK_COLORS[5].
        Assert.Equal(ConstantManager.BK_COLORS[6], Camera.main.backgroundColor);
        Assert.Contains(Object.FindObjectsOfType(typeof(SpriteRenderer)), r => ((SpriteRenderer)r).color.Equals(ConstantManager.BK_COLORS[5]));
        LevelElement label = Level.Elements.Single(e => e.Text == "LEVEL 2");
        Assert.InRange(label.transform.position.y, -10, 25);
        // Besides its own label, the window holds a HALFWAY text at 63 and the next challenge's
        // label.
        Assert.Contains(Level.Elements, e => e.Text == "HALFWAY" && e.Height == 63);
        Assert.Contains(Level.Elements, e => e.Text == "LEVEL 3");
        Assert.InRange(Level.Elements.Min(e => e.Height), 50, 51);
        // Thirty taps raise the speed to at least its limit, as RuleTests shows, so the end at 130
        // is reached within 1000 frames.
        Game.Tap(30);
        Game.Until(() => GameScene.Left(), 1000);
        Assert.Equal("EndGameScreen", Application.loadedLevelName);
        Assert.Contains("applause", AudioSource.Played);
        // Winning records a distance of 60 and a reward of 40 and marks coins to add. The score
        // becomes the max score and the high-score achievement, is the last score published, and
        // challenge 2 reads as completed.
        Assert.Equal(60, UserManager.LastDistance);
        Assert.Equal(40, UserManager.LastReward);
        Assert.True(UserManager.CoinsToAdd);
        Assert.Equal(UserManager.LastScore, PlayerPrefs.GetInt("MAX_SCORE"));
        Assert.Equal(UserManager.LastScore, Game.Achievement("SCORE_HIGH"));
        Assert.Equal(UserManager.LastScore, MultiplayerManager.GetInstance().PublishedScores.Last());
        Assert.True(GameScene.LoadChallenges()[2].Completed);
    }

    [Fact]
    public void TextsLevelShowsSavedTextsAndStaysOnItsScreen()
    {
        // Challenge 3 on AllTextsScreen shows saved texts such as "0", and when the run is left it
        // stays on that screen instead of going to EndGameScreen.
        Game.Start(3, "AllTextsScreen");
        Game.Frames(2);
        Assert.Contains(Level.Elements, e => e.Text == "0");
        Game.Until(() => GameScene.Left(), 1000);
        Assert.Equal("AllTextsScreen", Application.loadedLevelName);
    }

    [Fact]
    public void TutorialLevelDeathRollsTheWorldBack()
    {
        Game.Start(0);
        Game.Until(() => GameScene.Player.IsDying());
        // On the tutorial level, from 40 frames after death, every 5 frames lower both the height
        // and each element's y by 5, one unit per frame, and no popup appears.
        Game.Frames(40);
        float height = MainLogic.CurrentHeight;
        LevelElement element = Level.Elements.First(e => e != null);
        float y = element.transform.position.y;
        Game.Frames(5);
        Assert.Equal(height - 5, MainLogic.CurrentHeight, 3);
        Assert.Equal(y - 5, element.transform.position.y, 3);
        Assert.False(PopupManager.IsShowing());
    }

    private static SpriteRenderer Shape(LevelElement element)
    {
        return element.transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    [Fact]
    public void ElementsMoveByTheirType()
    {
        Game.Start(1);
        Game.Frames(2);
        // The moving block whose first param is 5; after 10 frames its x must have grown but stay
        // at or below 9.
        LevelElement moving = Of(LevelElement.ElementType.MovingBlock).First(e => e.Params[0] == 5);
        LevelElement rotating = Of(LevelElement.ElementType.RotatingBlock)[0];
        LevelElement pivot = Of(LevelElement.ElementType.PivotRotatingBlock)[0];
        SpriteRenderer warning = Shape(Of(LevelElement.ElementType.Warning)[0]);
        Renderer coin = Shape(Of(LevelElement.ElementType.Coin)[0]);
        LevelElement text = Of(LevelElement.ElementType.Text).First(e => e.Text == "GO!");
        float x = moving.transform.position.x, angle = Shape(rotating).transform.rotation.eulerAngles.z;
        Vector3 around = pivot.transform.position;
        float alpha = warning.color.a, pulse = coin.transform.localScale.x;
        Game.Frames(10);
        Assert.InRange(moving.transform.position.x, x + 0.01f, 9);
        // The rotating shape gains 20 degrees in 10 frames, 2 per frame, compared to two decimals.
        Assert.Equal(angle + 20, Shape(rotating).transform.rotation.eulerAngles.z, 2);
        Assert.NotEqual(around.x, pivot.transform.position.x);
        Assert.NotEqual(alpha, warning.color.a);
        Assert.NotEqual(pulse, coin.transform.localScale.x);
        // A text element has two children, the text and a shadow copy in SHADOW_COLOR at index 1.
        Assert.Equal(2, text.transform.childCount);
        Assert.Equal(ConstantManager.SHADOW_COLOR, text.transform.GetChild(1).GetComponent<TextMesh>().color);
        Assert.Equal(ConstantManager.COLORS[3], Shape(Of(LevelElement.ElementType.StaticBlock)[0]).color);

        // Held 100 frames: a block from 9 to 5 turns back at 5 without a jump, and the pivot keeps
        // its place among the other elements while time is slowed, and while the player dies.
        LevelElement back = Of(LevelElement.ElementType.MovingBlock).First(e => e.Params[0] == 9);
        LevelElement block = Of(LevelElement.ElementType.StaticBlock)[0];
        // Keeps the largest one-frame x change seen over the 100 held frames; it must stay under
        // 1.
        float step = 0;
        for (int i = 0; i < 100; i++)
        {
            x = back.transform.position.x;
            Game.Frames(1, true);
            step = System.Math.Max(step, Mathf.Abs(back.transform.position.x - x));
        }
        Assert.True(step < 1, "jumped " + step);
        float FromPivot()
        {
            // The centre is x = pivot.Position and y = the static block's y plus block.Height
            // minus pivot.Height; only x and y count toward the distance, which must equal Radius
            // within 0.05.
            Vector3 off = pivot.transform.position - new Vector3(pivot.Position, block.transform.position.y + block.Height - pivot.Height, 0);
            return Mathf.Sqrt(off.x * off.x + off.y * off.y);
        }
        Assert.Equal(pivot.Radius, FromPivot(), 0.05);
        Game.Squash();
        Assert.Equal(pivot.Radius, FromPivot(), 0.05);
    }

    [Fact]
    public void TextsCanBeUpdatedScaledAndCopied()
    {
        Game.Start(1);
        Game.Frames(2);
        LevelElement text = Of(LevelElement.ElementType.Text).First(e => e.Text == "GO!");
        text.UpdateText("HI");
        // Both the text and its shadow take the new text, and scale 5 gives both a font size of
        // 12.
        text.UpdateScale(5);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal("HI", text.transform.GetChild(i).GetComponent<TextMesh>().text);
            Assert.Equal(12, text.transform.GetChild(i).GetComponent<TextMesh>().fontSize);
        }
        // Adding an existing element appends a copy at the end of Level.Elements after one frame,
        // with the same text, font size and height.
        GameScene.Level.Add(text);
        Game.Frames(1);
        LevelElement copy = Level.Elements.Last();
        Assert.Equal("HI", copy.Text);
        Assert.Equal(12, copy.transform.GetChild(0).GetComponent<TextMesh>().fontSize);
        Assert.Equal(text.Height, copy.Height);
    }
}
