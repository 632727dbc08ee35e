/*
 * Tests of single rules: how a level file's heights are read, the rewards and achievements that
 * SaveScore gives, achievement target types, and the not-enough-coins popup path. They also cover
 * energy burn rate, the speed limit, tween end points and GetToNearestPlatform. Loaded lists
 * one-letter text elements as letter and height, so "a" at height 15 becomes "a15".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    private static string[] Loaded()
    {
        return Level.Elements.Where(e => e.Type == LevelElement.ElementType.Text && e.Text.Length == 1).Select(e => e.Text + e.Height).ToArray();
    }

    [Fact]
    public void LevelFileHeightsAbsoluteRelativeSameAndScaled()
    {
        // A window on the "heights" file from 20 to 30; MaxHeight then reads 50, and the file
        // gives a and b at 15 and e at 36.
        Challenge window = new Challenge { File = "heights", Index = 5, StartingPoint = 20, EndPoint = 30 };
        Game.Start();
        Game.Build(window);
        Game.Frames(1);
        Assert.Equal(50, MainLogic.MaxHeight);
        Assert.Equal(new[] { "a15", "b15", "e36" }, Loaded());
        Game.WithSkin("HEIGHT_MULTIPLIER=2\nCONSTANT_ANIMATION=false\n", () =>
        {
            // The second Start runs the static reset again with the skin file already replaced, so
            // a doubled multiplier puts a and b at 30 and no e is loaded.
            Game.Start();
            Game.Build(window);
            Game.Frames(1);
            Assert.Equal(new[] { "a30", "b30" }, Loaded());
        });
    }

    [Fact]
    public void SaveScoreRewards()
    {
        Game.Start();
        Game.Frames(1);
        // In a run with no challenge, saving with score 7 and height 33 rewards 7 and counts one
        // game. A second save at height 20 leaves MAX_SCORE and SCORE_HIGH at 33, sets
        // SCORE_CURRENT to 20 and SCORE_CONSECUTIVE_HIGH to 1.
        MainLogic.Score = 7;
        MainLogic.CurrentHeight = 33;
        GameScene.Main.SaveScore();
        Assert.Equal(7, UserManager.LastReward);
        Assert.Equal(1, Game.Achievement("GAMES_PLAYED"));
        MainLogic.CurrentHeight = 20;
        GameScene.Main.SaveScore();
        Assert.Equal(33, PlayerPrefs.GetInt("MAX_SCORE"));
        Assert.Equal(33, Game.Achievement("SCORE_HIGH"));
        Assert.Equal(20, Game.Achievement("SCORE_CURRENT"));
        Assert.Equal(1, Game.Achievement("SCORE_CONSECUTIVE_HIGH"));

        Game.Start(2);
        Game.Frames(1);
        // Challenge 2 rewards 40 before it is completed and 10 after, and a fresh Start shows that
        // its saves count no games played.
        GameScene.Main.SaveScore();
        Assert.Equal(40, UserManager.LastReward);
        MainLogic.ChallengeData.Complete(GameScene.Main);
        GameScene.Main.SaveScore();
        Assert.Equal(10, UserManager.LastReward);
        Assert.Equal(0, Game.Achievement("GAMES_PLAYED"));

        Game.Start(0, tutorialPlayed: false);
        Game.Frames(1);
        // The tutorial challenge rewards 20 while the tutorial flag is 0, and nothing once the
        // flag is 1.
        GameScene.Main.SaveScore();
        Assert.Equal(20, UserManager.LastReward);
        PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
        GameScene.Main.SaveScore();
        Assert.Equal(0, UserManager.LastReward);
    }

    [Fact]
    public void AchievementTargetTypes()
    {
        Game.Start();
        AchievementManager achievements = AchievementManager.GetInstance();
        // Increment sums 3 and 4 to 7, Overwrite keeps the last value 2, IfLarger keeps 5 over 1,
        // and the untracked D reads 0.
        achievements.Track("A", 3, AchievementManager.TargetType.Increment);
        achievements.Track("A", 4, AchievementManager.TargetType.Increment);
        achievements.Track("B", 9, AchievementManager.TargetType.Overwrite);
        achievements.Track("B", 2, AchievementManager.TargetType.Overwrite);
        achievements.Track("C", 5, AchievementManager.TargetType.IfLarger);
        achievements.Track("C", 1, AchievementManager.TargetType.IfLarger);
        Assert.Equal(new[] { 7, 2, 5, 0 }, new[] { "A", "B", "C", "D" }.Select(achievements.Get));
    }

    [Fact]
    public void TooFewCoinsShowThePopupThenTheCoinScreenAndBack()
    {
        Game.Start();
        UserManager.AddCoins(10);
        int no = 0;
        // With 10 coins, a price of 10 passes without a popup; a price of 11 shows NO and GET
        // COINS, and NO runs the callback once.
        Assert.True(UserManager.CheckCanBuyWithPopup(10, () => no++, null));
        Assert.False(PopupManager.IsShowing());
        Assert.False(UserManager.CheckCanBuyWithPopup(11, () => no++, null));
        Assert.Equal(new[] { "NO", "GET COINS" }, PopupManager.Buttons);
        PopupManager.Press(0);
        Assert.Equal(1, no);

        Game.Squash();
        // Paying to continue without enough coins gives NOT ENOUGH COINS; its second button loads
        // CoinCarousel, and building again with no challenge shows GAME OVER once more.
        PopupManager.Press(1);
        Assert.Equal("NOT ENOUGH COINS", PopupManager.Title);
        PopupManager.Press(1);
        Game.Frames(1);
        Assert.Equal("CoinCarousel", Application.loadedLevelName);
        Game.Build(null);
        Game.Frames(1);
        Assert.Equal("GAME OVER", PopupManager.Title);
        Assert.True(PopupManager.IsShowing());

        // In a challenge the run comes back with its height and score.
        Game.Start(1);
        Game.Squash();
        float score = MainLogic.Score, height = MainLogic.CurrentHeight;
        PopupManager.Press(1);
        PopupManager.Press(1);
        Game.Frames(1);
        // Rebuilding with the stored ChallengeData brings back the height and score kept before
        // the coin screen.
        Game.Build(MainLogic.ChallengeData);
        Game.Frames(1);
        Assert.Equal(new[] { height, score }, new[] { MainLogic.CurrentHeight, MainLogic.Score });
        Assert.True(score > 0);
    }

    private static float Bar()
    {
        // A full bar has an x scale of 150.
        return GameScene.Main.Energy.transform.GetChild(0).localScale.x;
    }

    private static int FramesToBurn()
    {
        // Holds for up to 52 frames until the bar is full, then counts untouched frames until it
        // is empty; the Until assert fails if it does not fill in time.
        Game.Until(() => Bar() >= 150, 52, true);
        int frames = 0;
        for (; Bar() > 0; frames++)
        {
            Game.Frames(1);
        }
        return frames;
    }

    [Fact]
    public void EnergyChargesToFullAndBurnsFasterAtSpeed()
    {
        Game.Start();
        Game.Frames(2);
        // Forty-nine held frames leave the bar short of full with time at 0.3; after 30 taps, the
        // full bar empties in fewer frames than at the start speed.
        Game.Frames(49, true);
        Assert.True(Bar() < 150);
        Assert.Equal(0.3f, Time.timeScale);
        int slow = FramesToBurn();
        Game.Tap(30);
        Assert.True(FramesToBurn() < slow);
    }

    [Fact]
    public void TapsStopRaisingTheSpeedPastItsLimit()
    {
        Game.Start();
        Game.Frames(2);
        Game.Tap(30);
        float top = MainLogic.IncreasingYSpeed;
        // Thirty taps reach at least SPEED_LIMIT, and 20 more leave the speed exactly where it
        // was.
        Assert.True(top >= MainLogic.SPEED_LIMIT);
        Game.Tap(20);
        Assert.Equal(top, MainLogic.IncreasingYSpeed);
    }

    [Fact]
    public void TweensRunFromStartToStartPlusChange()
    {
        foreach (AnimationManager.AnimationType type in System.Enum.GetValues(typeof(AnimationManager.AnimationType)))
        {
            // For every type, time 0 gives the start value 2 and time 10, the full duration, gives
            // 2 + 3 = 5, checked to four decimals.
            Assert.Equal(2f, AnimationManager.Tween(0, 2, 3, 10, type), 4);
            Assert.Equal(5f, AnimationManager.Tween(10, 2, 3, 10, type), 4);
        }
    }

    [Fact]
    public void NearestPlatformComesToTheOverhangFromEitherSide()
    {
        Game.Start(1);
        Game.Frames(20);
        LevelElement go = Level.Elements.First(e => e.Text == "GO!");
        // First it lies further ahead than the overhang, then (12 frames on) nearer.
        foreach (int frames in new[] { 0, 12 })
        {
            Game.Frames(frames);
            Level.GetToNearestPlatform();
            // After GetToNearestPlatform, GO! sits 10 above the current height, and its y is
            // current − (current + 10) − 6 = −16, from either side.
            Assert.Equal(MainLogic.CurrentHeight + 10, go.Height, 3);
            Assert.Equal(MainLogic.CurrentHeight - go.Height - 6, go.transform.position.y, 3);
        }
    }
}
