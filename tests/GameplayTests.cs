/*
 * Gameplay tests, each starting a fresh game through Game.Start and checking what a player would
 * see. They cover scrolling with blocks and coins, hold-to-slow energy, taps raising the speed,
 * coin pickup, the first-play tutorial, and a squash that leads either to the game over popup or
 * to a paid continue. State is read through statics such as MainLogic, Level and UserManager, and
 * through the recorded AudioSource.Played list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    [Fact]
    public void EndlessRunScrollsWithBlocksAndCoins()
    {
        Game.Start();
        // Read before any frame runs, so the later NotSame shows that the walk animation moved to
        // another sprite.
        Sprite walk = GameScene.Player.PoopySprite.sprite;
        Game.Frames(1);
        Transform floor = GameObject.Find("Floor").transform;
        // Read after one frame and compared after 120 more, by which time the floor must sit
        // higher.
        float y = floor.position.y;
        Game.Frames(120);
        Assert.True(MainLogic.StartMoving);
        Assert.True(MainLogic.CurrentHeight > 5);
        Assert.True(floor.position.y > y);
        LevelElement[] elements = Level.Elements.ToArray();
        // With the seed fixed by Start, these 120 frames yield exactly 30 elements, half moving
        // blocks and half coins.
        Assert.Equal(30, elements.Length);
        Assert.Equal(15, elements.Count(e => e.Type == LevelElement.ElementType.MovingBlock));
        Assert.Equal(15, elements.Count(e => e.Type == LevelElement.ElementType.Coin));
        Assert.NotSame(walk, GameScene.Player.PoopySprite.sprite);
        Assert.Contains("scroll", AudioSource.Played);
    }

    private static SpriteRenderer Bar()
    {
        // The energy object's first child is the bar whose x scale and colour these checks read.
        return GameScene.Main.Energy.transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    [Fact]
    public void HoldSlowsTimeAndStoresEnergyReleaseBurnsIt()
    {
        Game.Start();
        // An energy value of 50 gives a bar x scale of 75, that is 1.5 per unit.
        GameScene.Main.Energy.SetValue(50);
        Assert.Equal(75f, Bar().transform.localScale.x);
        Game.Frames(5);
        Vector3 normal = GameScene.Player.transform.localScale;
        // Holding for 20 frames slows time to 0.3, fills the bar to between 50 and 100 and changes
        // the player's scale.
        Game.Frames(20, true);
        Assert.Equal(0.3f, Time.timeScale, 3);
        Assert.InRange(Bar().transform.localScale.x, 50f, 100f);
        Assert.NotEqual(normal.x, GameScene.Player.transform.localScale.x);
        Game.Frames(40, true);
        Assert.Equal(1f, Bar().color.r);
        // Three frames after release, time runs faster than normal while the bar drains; 60 frames
        // later time is back to 1, the bar is empty and the player has its normal scale again.
        Game.Frames(3);
        Assert.True(Time.timeScale > 1);
        Assert.InRange(Bar().transform.localScale.x, 1f, 140f);
        Game.Frames(60);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, Bar().transform.localScale.x);
        Assert.Equal(normal.x, GameScene.Player.transform.localScale.x);
    }

    [Fact]
    public void TenTapsRaiseTheScrollSpeed()
    {
        Game.Start();
        Game.Frames(2);
        // Nine taps leave the speed at its start value; the tenth adds one SPEED_INCREMENT,
        // compared to four decimals because it is a float sum.
        Game.Tap(9);
        Assert.Equal(MainLogic.STARTING_SPEED, MainLogic.IncreasingYSpeed);
        Game.Tap(1);
        Assert.Equal(MainLogic.STARTING_SPEED + MainLogic.SPEED_INCREMENT, MainLogic.IncreasingYSpeed, 4);
    }

    [Fact]
    public void ATouchedCoinIsTaken()
    {
        Game.Start();
        // No input is given until the first coin is taken; the score then counts 1 and the user's
        // coins grow by COIN_VALUE.
        Game.Until(() => MainLogic.Score > 0);
        Assert.Equal(1, MainLogic.Score);
        Assert.Equal(ConstantManager.COIN_VALUE, UserManager.GetCoins());
        Assert.Contains("coin", AudioSource.Played);
        // Two frames later the score text shows "1", and over two more frames its scale grows.
        Game.Frames(2);
        Assert.Equal("1", GameScene.Main.ScoreText.text);
        float scale = GameScene.Main.ScoreText.transform.localScale.x;
        Game.Frames(2);
        Assert.True(GameScene.Main.ScoreText.transform.localScale.x > scale);
    }

    private static string Message()
    {
        // Gives an empty string while the message is hidden, so the StartsWith checks fail until
        // it shows.
        return GameScene.Player.Message.renderer.enabled ? GameScene.Player.Message.GetComponent<TextMesh>().text : "";
    }

    [Fact]
    public void FirstPlayRunsTheTutorialThenBlocks()
    {
        Game.Start(tutorialPlayed: false);
        // With the tutorial flag at 0, the level stays empty while the prompts run. Holding until
        // "NOW RELEASE" and then letting go reaches "WELL DONE", which sets the flag and the
        // achievement, and moving blocks appear two frames later.
        Game.Until(() => Message().StartsWith("TOUCH AND HOLD"));
        Assert.Empty(Level.Elements);
        Game.Until(() => Message().StartsWith("NOW RELEASE"), touch: true);
        Game.Until(() => Message().StartsWith("WELL DONE"));
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYED_TUTORIAL"));
        Assert.Equal(1, Game.Achievement("TUTORIAL"));
        Game.Frames(2);
        Assert.Contains(Level.Elements, e => e.Type == LevelElement.ElementType.MovingBlock);
    }

    [Fact]
    public void SquashEndsTheRunThroughTheGameOverPopup()
    {
        Game.Start();
        // Dying first shows "Ouch!" with no popup; the popup follows within 60 frames, after one
        // interstitial request.
        Game.Until(() => GameScene.Player.IsDying());
        Assert.Equal("Ouch!", GameScene.Player.Message.GetComponent<TextMesh>().text);
        Assert.False(PopupManager.IsShowing());
        Game.Until(() => PopupManager.IsShowing(), 60);
        Assert.Equal(1, MarketingManager.GetInstance().InterstitialRequests);
        Assert.Equal("GAME OVER", PopupManager.Title);
        // The second button's label is built from the "$c|" prefix and the COINS_SAVEME price.
        Assert.Equal(new[] { "NO", "$c|" + ConstantManager.COINS_SAVEME }, PopupManager.Buttons);
        Assert.Equal(1, Game.Achievement("GAMES_PLAYED"));
        // The distance achievement gets the height cut down to an int.
        Assert.Equal((int)MainLogic.CurrentHeight, Game.Achievement("SCROLLED_DISTANCE"));
        int score = (int)MainLogic.Score;
        // Button 0 ("NO") ends the run: one frame later the end screen is loaded with the last
        // score and distance, and no coins are marked to add.
        PopupManager.Press(0);
        Game.Frames(1);
        Assert.Equal("EndGameScreen", Application.loadedLevelName);
        Assert.Equal(score, UserManager.LastScore);
        Assert.Equal((int)MainLogic.CurrentHeight, UserManager.LastDistance);
        Assert.False(UserManager.CoinsToAdd);
    }

    [Fact]
    public void PaidContinueRemovesTheBlockAndTheRunGoesOn()
    {
        Game.Start();
        // The 60 coins added here pay for the continue.
        UserManager.AddCoins(60);
        Game.Squash();
        LevelElement block = Level.Elements.First(e => e.Type == LevelElement.ElementType.MovingBlock && Mathf.Abs(e.transform.position.y - 5) < 2);
        PopupManager.Press(1);
        Game.Frames(1);
        // A destroyed Unity object compares equal to null through Unity's overloaded ==, which is
        // why == is used rather than Assert.Null.
        Assert.True(block == null);
        Assert.Equal(60 - ConstantManager.COINS_SAVEME, UserManager.GetCoins() - (int)MainLogic.Score);
        Assert.Equal(1, Game.Achievement("SAVE_ME"));
        Assert.False(GameScene.Player.IsDying());
        float height = MainLogic.CurrentHeight;
        // The run counts as going on when the height rises by more than 1 within 300 frames.
        Game.Until(() => MainLogic.CurrentHeight > height + 1, 300);
    }
}
