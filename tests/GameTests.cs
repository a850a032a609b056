/*
 * Drives the game scene through the Engine host and checks what the player sees and what the
 * statics hold. Each test begins with Engine.Reset, then loads the scene, advances time by whole
 * runs or single 1/60 s frames, and feeds input through the Input stub's sets. Tests then check
 * texts, active flags, positions and static values such as Time.timeScale, Ball.ballpower and the
 * rivals' scores. Those statics are shared across tests, so parallel runs are turned off. Most
 * tests start either mid-countdown with GameScene.Load or past it with Started.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Ball;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The round, the player and the rivals, in the game scene the example builds.</summary>
public class GameTests
{
    /// <summary>
    /// One frame at 60 frames per second, for Engine.Step where a single frame is needed, such as
    /// letting an Escape press be read before keysDown is cleared at the frame's end.
    /// </summary>
    const float Frame = 1f / 60;

    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one; the saved Ball
    /// choice is 1 unless a test overrides it, as TimerRunsOutAndEndsTheRound does with 2.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("Ball", 1);
    }

    /// <summary>
    /// The counter steps once a second, and RoundStartsAfterTheCountdown shows 1.05 + 1 + 1 = 3.05
    /// s is enough, so after 3.1 s the round has started when this returns.
    /// </summary>
    static GamePlayScript Started()
    {
        GamePlayScript game = GameScene.Load();
        Engine.Run(3.1f);
        return game;
    }

    /// <summary>
    /// Positions come from float arithmetic, so they are compared within 0.01 units instead of
    /// exactly.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
    }

    /// <summary>
    /// Clicks a pause-dialog button by child index; going by what each test expects, 0 resumes, 1
    /// goes home to the menu and 2 restarts.
    /// </summary>
    static void Press(GamePlayScript game, int button)
    {
        game.PausedDialouge.transform.GetChild(button).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void RoundStartsAfterTheCountdown()
    {
        // Name and music flag are saved before the load, and the checks run straight after it;
        // Music 1 is expected to give full volume.
        PlayerPrefs.SetString("PlayerName", "Ann");
        PlayerPrefs.SetInt("Music", 1);
        GamePlayScript game = GameScene.Load();

        Assert.Equal("Ann", game.PlayerNameText.text);
        Assert.Equal(1, AudioListener.volume);
        Text[] labels = { game.Ai1, game.Ai2, game.Ai3, game.Ai4 };
        Text[] screens = { game.Ai1Screen, game.Ai2Screen, game.Ai3Screen, game.Ai4Screen };
        string[] names = { GamePlayScript.firstname, GamePlayScript.secondname, GamePlayScript.thirdname, GamePlayScript.fourthname };
        // Finds the spawn point the player stands on; its children are expected to hold the four
        // rivals' start positions, in order.
        GameObject spawn = System.Array.Find(game.Positions, p => Vector3.Distance(p.transform.position, game.Player.transform.position) < 0.01f);
        GameObject[] rivals = { game.Ball1, game.Ball2, game.Ball3, game.Ball4 };
        for (int i = 0; i < 4; i++)
        {
            Assert.NotEqual("", names[i]);
            Assert.Equal(names[i], labels[i].text);
            Assert.Equal(names[i], screens[i].text);
            Near(spawn.transform.GetChild(i).position, rivals[i].transform.position);
        }

        // The counter shows 3 at once, 2 after 1.05 s, 1 after one more second, and the countdown
        // ends after another; the extra 0.05 s keeps the checks off the exact second boundaries.
        Assert.Equal("3", game.counterText.text);
        Engine.Run(1.05f);
        Assert.Equal("2", game.counterText.text);
        Engine.Run(1);
        Assert.Equal("1", game.counterText.text);
        // At 2.05 s the round has not begun and the player's Ball is still disabled.
        Assert.False(GamePlayScript.isGameStart);
        Assert.False(game.Player.GetComponent<Ball>().enabled);
        Engine.Run(1);
        // At 3.05 s the counter is hidden, the play screen shows, and the player's and every
        // rival's controller and indicator are on.
        Assert.False(game.counterText.gameObject.activeSelf);
        Assert.True(game.PlayScreen.activeSelf);
        Assert.True(GamePlayScript.isGameStart);
        Assert.True(game.Player.GetComponent<Ball>().enabled);
        Assert.True(game.Ball1.GetComponent<SimpleAi1>().enabled && game.Ball2.GetComponent<SimpleAi2>().enabled);
        Assert.True(game.Ball3.GetComponent<SimpleAi3>().enabled && game.Ball4.GetComponent<SimpleAi4>().enabled);
        foreach (GameObject rival in rivals) Assert.True(rival.GetComponent<Indicator>().enabled);
    }

    [Fact]
    public void EmptyNameShowsPlayerAndUnsavedMusicMutes()
    {
        // An empty name is expected to become Player on screen and in PlayerPrefs; Music is never
        // saved, so it reads 0 and the volume is expected to be 0.
        PlayerPrefs.SetString("PlayerName", "");
        GamePlayScript game = GameScene.Load();

        Assert.Equal("Player", game.PlayerNameText.text);
        Assert.Equal("Player", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void EscapePausesCountdownAndTimerUntilResume()
    {
        GamePlayScript game = GameScene.Load();
        Ball ball = game.Player.GetComponent<Ball>();
        Engine.Run(1.5f);
        // Pausing at 1.5 s, mid-countdown; keysDown is cleared after each frame, so one Step reads
        // the press once.
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(Frame);
        Assert.Equal(0, Time.timeScale);
        Assert.True(game.PausedDialouge.activeSelf);
        // Three seconds pass at timeScale 0 yet the counter stays at 2, so the countdown is
        // expected to follow scaled time.
        Engine.Run(3);
        Assert.Equal("2", game.counterText.text);

        // Resume; two more seconds cover the 1.5 s left of the countdown.
        Press(game, 0);
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.PausedDialouge.activeSelf);
        Engine.Run(2);
        Assert.True(GamePlayScript.isGameStart);

        // A second pause after the round began: totalTime must not change over two paused seconds.
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(Frame);
        float left = ball.totalTime;
        Engine.Run(2);
        Assert.Equal(left, ball.totalTime);
    }

    [Fact]
    public void RestartPlaysAFreshRoundAndHomeLoadsTheMenu()
    {
        GamePlayScript game = Started();
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(Frame);
        // Restart; timeScale is expected back at 1 at once, and one frame later the old script
        // compares equal to null while GamePlayScript.instance holds a fresh round back at 3.
        Press(game, 2);
        Assert.Equal(1, Time.timeScale);
        Engine.Step(Frame);
        GamePlayScript fresh = GamePlayScript.instance;
        Assert.True(game == null);
        Assert.Equal(GameScene.Name, SceneManager.GetActiveScene().name);
        Assert.Equal("3", fresh.counterText.text);
        Assert.False(GamePlayScript.isGameStart);
        Engine.Run(3.1f);
        Assert.True(GamePlayScript.isGameStart);

        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(Frame);
        // Home; after one frame the menu scene is active, time runs at normal speed and no
        // GamePlayScript remains.
        Press(fresh, 1);
        Engine.Step(Frame);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Object.FindObjectOfType<GamePlayScript>() == null);
    }

    [Fact]
    public void TimerRunsOutAndEndsTheRound()
    {
        // A saved Ball of 2 is expected to show the second model, Balls[1], and hide the first.
        PlayerPrefs.SetInt("Ball", 2);
        GamePlayScript game = GameScene.Load();
        Ball ball = game.Player.GetComponent<Ball>();
        Assert.True(ball.Balls[1].activeSelf);
        Assert.False(ball.Balls[0].activeSelf);
        // After 2 s of countdown totalTime is still 5, so the timer is expected to run only once
        // the round starts.
        ball.totalTime = 5;
        Engine.Run(2);
        Assert.Equal(5, ball.totalTime);

        // At 4.1 s about 1.05 s of the round has run, leaving about 3.95 s, which shows as 0 : 03,
        // so seconds are truncated, not rounded.
        Engine.Run(2.1f);
        Assert.Equal("0 : 03", ball.timeText.text);
        // By 8.3 s the timer has run out and all controllers and rivals are off, but the end
        // screen is expected only after a further delay, by 8.6 s.
        Engine.Run(4.2f);
        Assert.True(GamePlayScript.isGameComplete);
        Assert.False(game.PlayScreen.activeSelf);
        Assert.False(ball.enabled);
        Assert.False(game.Ball1.GetComponent<SimpleAi1>().enabled || game.Ball2.GetComponent<SimpleAi2>().enabled);
        Assert.False(game.Ball3.GetComponent<SimpleAi3>().enabled || game.Ball4.GetComponent<SimpleAi4>().enabled);
        Assert.False(game.Ball1.activeSelf || game.Ball2.activeSelf || game.Ball3.activeSelf || game.Ball4.activeSelf);
        Assert.False(game.GameEndScreen.activeSelf);
        Engine.Run(0.3f);
        Assert.True(game.GameEndScreen.activeSelf);
    }

    /// <summary>
    /// 125.7 s is 2 minutes 5.7 seconds, shown 2 : 05; 70.5 s shows 1 : 10; seconds are padded to
    /// two digits and the fraction dropped.
    /// </summary>
    [Theory]
    [InlineData(125.7f, "2 : 05")]
    [InlineData(70.5f, "1 : 10")]
    public void TimeShowsMinutesAndTwoDigitSeconds(float totalTime, string shown)
    {
        GamePlayScript game = GameScene.Load();
        Ball ball = game.Player.GetComponent<Ball>();
        ball.totalTime = totalTime;
        Engine.Run(3.1f);
        Assert.Equal(shown, ball.timeText.text);
    }

    [Fact]
    public void PlayerAbsorbsASmallObject()
    {
        GamePlayScript game = Started();
        Ball ball = game.Player.GetComponent<Ball>();
        // Borrows a rival's first small object and moves it onto the player, so the stub's sphere
        // overlap begins a contact on the next physics step.
        GameObject thing = game.Ball1.GetComponent<SimpleAi1>().SmallObjects.transform.GetChild(0).gameObject;
        Vector3 pivot = ball.pivotTrans.position;
        float scale = Ball.SelectedBall.transform.localScale.x;

        thing.transform.position = game.Player.transform.position;
        Engine.Run(0.05f);
        // One absorption is expected to give 1 point, power 1.07, mass 1.1, model scale +0.1 and
        // the camera pivot moved up 0.2 and back 0.15; (1f + 0.07f).ToString() matches the game's
        // float formatting.
        Assert.Equal("1", ball.playerpointsText.text);
        Assert.Equal((1f + 0.07f).ToString(), ball.powerText.text);
        Assert.Equal(1.1f, game.Player.GetComponent<Rigidbody>().mass, 4);
        Assert.Equal(scale + 0.1f, Ball.SelectedBall.transform.localScale.x, 4);
        Near(pivot + new Vector3(0, 0.2f, -0.15f), ball.pivotTrans.position);
        // The taken object loses its tag, collider and active flag, so it cannot be absorbed
        // twice.
        Assert.Equal("Untagged", thing.tag);
        Assert.False(thing.GetComponent<Collider>().enabled);
        Assert.False(thing.activeSelf);
        Transform texts = ball.parentOfText.transform;
        // A floating + 1.1 text is expected and gone within about a second.
        Assert.Equal("+ 1.1", texts.GetChild(0).GetComponent<Text>().text);
        Engine.Run(1.05f);
        Assert.Equal(0, texts.childCount);
    }

    /// <summary>
    /// Each tag is tried just below and then at its needed power: item2 1.3, car 2.3, buildings 8,
    /// 15 and 25, worth 1 or 10 points.
    /// </summary>
    [Theory]
    [InlineData("item2", 1.3f, "1")]
    [InlineData("car", 2.3f, "1")]
    [InlineData("small_buildings", 8, "10")]
    [InlineData("medium_building", 15, "10")]
    [InlineData("large_buildings", 25, "10")]
    public void PlayerTakesEachTagOnlyAtItsPower(string tag, float power, string points)
    {
        GamePlayScript game = Started();
        Ball ball = game.Player.GetComponent<Ball>();
        Transform thing = game.Ball1.GetComponent<SimpleAi1>().SmallObjects.transform.GetChild(0);
        thing.gameObject.tag = tag;

        // 0.01 below the needed power the tag stays; the object is then moved 10 units away,
        // because the stub reports only the start of a contact and a new overlap is needed to
        // begin another.
        Ball.ballpower = power - 0.01f;
        thing.position = game.Player.transform.position;
        Engine.Run(0.05f);
        Assert.Equal(tag, thing.gameObject.tag);
        thing.position = game.Player.transform.position + new Vector3(0, 0, -10);
        Engine.Run(0.05f);

        Ball.ballpower = power;
        thing.position = game.Player.transform.position;
        Engine.Run(0.05f);
        Assert.Equal("Untagged", thing.gameObject.tag);
        Assert.Equal(points, ball.playerpointsText.text);
    }

    [Fact]
    public void AxesRollTheBallTheWayTheCameraFacesAndJumpLiftsItOnce()
    {
        GamePlayScript game = GameScene.Load();
        Transform player = game.Player.transform;
        // The main camera is turned to yaw 90, so Vertical input is expected to roll along +x and
        // leave z unchanged.
        Camera.main.transform.eulerAngles = new Vector3(25, 90, 0);
        Vector3 start = player.position;
        Input.axes["Vertical"] = 1;
        Engine.Run(1);
        Input.axes.Clear();
        Assert.True(player.position.x - start.x > 1, "moved " + (player.position - start));
        Assert.Equal(start.z, player.position.z, 3);

        // Jump held for 0.2 s lifts the ball above 1, it stays under 2.5 after 0.2 s more, and
        // within 1.5 s more it rests at 0.5, where a radius-0.5 collider at unit scale sits on the
        // stub's ground.
        Input.buttons.Add("Jump");
        Engine.Run(0.2f);
        Input.buttons.Clear();
        Assert.True(player.position.y > 1);
        Engine.Run(0.2f);
        Assert.True(player.position.y < 2.5f);
        Engine.Run(1.5f);
        Assert.Equal(0.5f, player.position.y, 3);
    }

    [Fact]
    public void RivalsHeadForTheNearestObjectAbsorbItAndTurnToTheNext()
    {
        GamePlayScript game = Started();
        SimpleAi1 ai = game.Ball1.GetComponent<SimpleAi1>();
        Transform things = ai.SmallObjects.transform, nearest = things.GetChild(0);
        // Picks the nearest small object by squared distance, as the rival is expected to.
        for (int i = 0; i < things.childCount; i++)
            if ((things.GetChild(i).position - ai.transform.position).sqrMagnitude < (nearest.position - ai.transform.position).sqrMagnitude)
                nearest = things.GetChild(i);
        Assert.Same(nearest, ai.target);
        float scale = ai.transform.localScale.x;

        // Steps up to 300 frames, 5 s, until the target loses its tag.
        for (int frames = 0; nearest.gameObject.tag != "Untagged" && frames < 300; frames++) Engine.Step(Frame);
        Assert.False(nearest.gameObject.activeSelf);
        Assert.Equal("1", ai.playerpointsText.text);
        Assert.Equal(1, SimpleAi1.AiScore1);
        // A rival gains power 1.07 and scale +0.08, where the player gains +0.1, and then turns to
        // a target that still has its tag.
        Assert.Equal((1f + 0.07f).ToString(), ai.AiballPower.text);
        Assert.Equal(scale + 0.08f, ai.transform.localScale.x, 4);
        Assert.NotSame(nearest, ai.target);
        Assert.NotEqual("Untagged", ai.target.gameObject.tag);

        // Three more seconds are expected to let the other rivals score, each text showing the
        // whole part of its score.
        Engine.Run(3);
        Assert.True(SimpleAi2.Aiscore2 > 0 && SimpleAi3.AiScore3 > 0 && SimpleAi4.AiScore4 > 0);
        Assert.Equal(((int)SimpleAi2.Aiscore2).ToString(), game.Ball2.GetComponent<SimpleAi2>().playerpointsText.text);
        Assert.Equal(((int)SimpleAi3.AiScore3).ToString(), game.Ball3.GetComponent<SimpleAi3>().playerpointsText.text);
        Assert.Equal(((int)SimpleAi4.AiScore4).ToString(), game.Ball4.GetComponent<SimpleAi4>().playerpointsText.text);
    }

    [Fact]
    public void FreshRivalTakesItem2AlwaysButACarOnlyAtItsPower()
    {
        GamePlayScript game = Started();
        SimpleAi4 ai = game.Ball4.GetComponent<SimpleAi4>();
        // The last SmallObjects child is expected to be tagged item2 and parentObj's first child a
        // car; a rival that has absorbed nothing is expected to pass over the car but take item2.
        Transform car = ai.parentObj.transform.GetChild(0);
        Transform item = ai.SmallObjects.transform.GetChild(ai.SmallObjects.transform.childCount - 1);
        Assert.Equal("item2", item.gameObject.tag);

        car.position = ai.transform.position;
        Engine.Run(0.05f);
        Assert.Equal("car", car.gameObject.tag);
        item.position = ai.transform.position;
        Engine.Run(0.05f);
        Assert.Equal("Untagged", item.gameObject.tag);
        Assert.Equal("1", ai.playerpointsText.text);
    }

    [Fact]
    public void RivalsWithNoSmallObjectsHeadForTheOtherObjects()
    {
        GamePlayScript game = GameScene.Load();
        // An empty object as every rival's SmallObjects leaves no small target; no Exception may
        // be logged, and Ball4 is expected to aim at one of parentObj's children.
        GameObject none = new GameObject("None");
        game.Ball1.GetComponent<SimpleAi1>().SmallObjects = none;
        game.Ball2.GetComponent<SimpleAi2>().SmallObjects = none;
        game.Ball3.GetComponent<SimpleAi3>().SmallObjects = none;
        game.Ball4.GetComponent<SimpleAi4>().SmallObjects = none;
        Engine.Run(3.2f);
        Assert.DoesNotContain(Debug.logs, log => log.StartsWith("Exception"));
        SimpleAi4 ai = game.Ball4.GetComponent<SimpleAi4>();
        Assert.Same(ai.parentObj.transform, ai.target.parent);
    }

    [Fact]
    public void StrongerPlayerBlastsARivalBackToItsSpawn()
    {
        GamePlayScript game = GameScene.Load();
        // The spawn is read before the countdown ends, since rivals move once the round starts.
        Vector3 spawn = game.Ball1.transform.position;
        Engine.Run(3.1f);
        SimpleAi1 ai = game.Ball1.GetComponent<SimpleAi1>();
        // Power 2 beats a fresh rival, which is expected back at its spawn, with a kill message
        // and a DestroyAfterTime effect; the message still shows at 1.35 s and is cleared by 1.65
        // s.
        Ball.ballpower = 2;

        game.Ball1.transform.position = game.Player.transform.position;
        Engine.Run(0.05f);
        Near(spawn, game.Ball1.transform.position);
        Assert.Equal("你刚刚击败了 " + GamePlayScript.firstname, ai.killText.text);
        Assert.NotNull(Object.FindObjectOfType<DestroyAfterTime>());
        Engine.Run(1.3f);
        Assert.NotEqual("", ai.killText.text);
        Engine.Run(0.3f);
        Assert.Equal("", ai.killText.text);

        // Put on the player again, the rival is expected not to be blasted, to stay still for 3 s,
        // then move again at speed 6 within 2 s more.
        Vector3 still = game.Player.transform.position;
        game.Ball1.transform.position = still;
        Engine.Run(3);
        Assert.Equal("", ai.killText.text);
        Near(still, game.Ball1.transform.position);
        Engine.Run(2);
        Assert.Equal(6, ai.speed);
        Assert.True(Vector3.Distance(still, game.Ball1.transform.position) > 0.5f);
    }

    [Fact]
    public void OnEqualPowerTheRivalWinsAndThePlayerRespawns()
    {
        GamePlayScript game = Started();
        GameObject piece = new GameObject("Piece");
        // A child added under the player's first child is expected to be destroyed when the player
        // loses.
        piece.transform.SetParent(game.Player.transform.GetChild(0));
        game.Player.transform.position = new Vector3(0, 0.5f, -20);

        game.Ball2.transform.position = game.Player.transform.position;
        Engine.Run(0.05f);
        Text killText = game.Ball2.GetComponent<SimpleAi2>().killText;
        // The rival wins: the effect appears where the player stood, the player stays there and
        // within 0.25 s sits on a spawn position, and the message is cleared by 1.1 s.
        Assert.Equal("你刚刚被击败了 " + GamePlayScript.secondname, killText.text);
        Assert.True(piece == null);
        Near(new Vector3(0, 0.5f, -20), Object.FindObjectOfType<DestroyAfterTime>().transform.position);
        Near(new Vector3(0, 0.5f, -20), game.Player.transform.position);
        Engine.Run(0.25f);
        Assert.Contains(game.Positions, p => Vector3.Distance(p.transform.position, game.Player.transform.position) < 0.01f);
        Engine.Run(0.8f);
        Assert.Equal("", killText.text);
    }
}
