/*
 * Builds small scenes through Engine.Load, advances them with Engine.Run or Engine.Step, then
 * checks transforms, tags, texts, input reactions and logs produced by the park rival, the
 * off-screen indicator, both movement controllers, the alpha click mask and the removal and
 * event-system helpers. MainCamera and Thing build the tagged objects most scenes need. Screen
 * positions in the assertions put the screen centre at (960, 540).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Ball;
using Xunit;

/// <summary>The park rival and the helper scripts, each in a small scene of its own.</summary>
public class ScriptTests
{
    /// <summary>
    /// One update at sixty frames per second, for tests that need exactly one frame to pass.
    /// </summary>
    const float Frame = 1f / 60;

    public ScriptTests()
    {
        // xUnit builds a fresh instance for every test, so this reset runs before each one; checks
        // such as the empty Debug.logs expect a fresh start.
        Engine.Reset();
    }

    /// <summary>Hears the message ClickOrTapToExplode broadcasts.</summary>
    class ExplosionListener : MonoBehaviour
    {
        /// <summary>
        /// Set only by Explode; the tap test reads it after every frame.
        /// </summary>
        public bool heard;
        /// <summary>
        /// Reached only through the broadcast message name, never by a direct call.
        /// </summary>
        void Explode() { heard = true; }
    }

    static GameObject MainCamera(Vector3 position, Vector3 angles)
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = position;
        cam.transform.eulerAngles = angles;
        cam.AddComponent<Camera>();
        return cam;
    }

    /// <summary>
    /// Name and tag are both the given tag, and the object sits on the X axis at height 0.3,
    /// parented so the rival can reach it through SmallObjects or parentObj.
    /// </summary>
    static GameObject Thing(string tag, GameObject parent, float x)
    {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        go.transform.position = new Vector3(x, 0.3f, 0);
        go.transform.SetParent(parent.transform);
        go.AddComponent<Collider>().radius = 0.3f;
        return go;
    }

    [Fact]
    public void ParkRivalAbsorbsByItsTagsAndIsBlastedByAStrongerPlayer()
    {
        SimpleAi ai = null;
        GameObject flower = null, giveWay = null, fence = null, player = null;
        Engine.Load(() =>
        {
            GameObject small = new GameObject("SmallObjects"), park = new GameObject("Park");
            // Along the rival's path: flower at 2, trash bin at 4, give-way sign at 6, fence at 9;
            // the flower at 30 is out of reach within the first run.
            flower = Thing("Flower", small, 2);
            Thing("Trashbin", small, 4);
            Thing("Flower", small, 30);
            giveWay = Thing("GiveWay", park, 6);
            fence = Thing("Fence", park, 9);
            player = new GameObject("Player");
            player.tag = "Player";
            // Placed at z = -20, away from the rival until the test moves it onto it.
            player.transform.position = new Vector3(0, 0.5f, -20);
            player.AddComponent<Collider>();
            GameObject blast = new GameObject("Blast");
            Engine.Asset(blast);
            GameObject rival = new GameObject("Rival");
            rival.transform.position = new Vector3(0, 0.5f, 0);
            rival.AddComponent<Rigidbody>();
            rival.AddComponent<Collider>();
            rival.AddComponent<MeshRenderer>();
            ai = rival.AddComponent<SimpleAi>();
            ai.speed = 2;
            ai.playerpointsText = rival.AddComponent<Text>();
            ai.AiballPower = new GameObject("Power").AddComponent<Text>();
            ai.SmallObjects = small;
            ai.parentObj = park;
            ai.BlastParticles = blast;
        });
        // Eight seconds at speed 2 covers the objects at x = 2, 4 and 6.
        Engine.Run(8);
        // Two small objects plus the give-way sign are now children of the rival, while the fence
        // keeps its tag.
        Assert.Equal(3, ai.transform.childCount);
        Assert.Same(ai.transform, giveWay.transform.parent);
        Assert.Equal("Fence", fence.tag);
        // Each absorption adds 1.06 points and 0.07 power starting from power 1; accumulating in
        // float the same way gives about 3.18 and 1.21, so the strings match exactly.
        float points = 0, power = 1;
        for (int i = 0; i < 3; i++)
        {
            points += 0.06f + 1;
            power += 0.07f;
        }
        Assert.Equal("+ " + points, ai.playerpointsText.text);
        Assert.Equal("" + power, ai.AiballPower.text);

        // Power 2 beats the rival's 1.21, so touching the player blasts the rival.
        Ball.ballpower = 2;
        player.transform.position = ai.transform.position;
        Engine.Run(0.05f);
        // Unity's overloaded == reports the destroyed absorbed objects as null.
        Assert.True(flower == null && giveWay == null);
        Assert.Equal(0, ai.speed);
        MeshRenderer look = ai.GetComponent<MeshRenderer>();
        Assert.False(look.enabled);
        // After 0.3 s in total the renderer shows again, though speed stays 0.
        Engine.Run(0.25f);
        Assert.True(look.enabled);
        // With the near objects taken, child 0 of SmallObjects is the far flower.
        GameObject late = ai.SmallObjects.transform.GetChild(0).gameObject;
        late.transform.position = ai.transform.position;
        // Touching the rival while it is stopped must leave the flower's tag unchanged.
        Engine.Run(1);
        Assert.Equal("Flower", late.tag);
        Engine.Run(5);
        Assert.Equal(2, ai.speed);
        Assert.True(ai.enabled && look.enabled);
    }

    [Fact]
    public void IndicatorHidesOnScreenAndPointsFromTheEdgeOffScreen()
    {
        GameObject target = null, arrow = null;
        Engine.Load(() =>
        {
            MainCamera(Vector3.zero, Vector3.zero);
            arrow = new GameObject("Arrow", typeof(RectTransform));
            target = new GameObject("Target");
            target.transform.position = new Vector3(0, 0, 10);
            target.AddComponent<Indicator>().arrow = arrow;
        });
        // Straight ahead at z = 10 the target is on screen, so the arrow stays hidden.
        Engine.Step(Frame);
        Assert.False(arrow.activeSelf);

        target.transform.position = new Vector3(10, 0, 10);
        Engine.Step(Frame);
        Assert.True(arrow.activeSelf);
        // At 45 degrees to the right the arrow sits 100 pixels inside the right edge, vertically
        // centred.
        Assert.Equal(1820, arrow.transform.position.x, 2);
        Assert.Equal(540, arrow.transform.position.y, 2);
    }

    [Theory]
    [InlineData(-10, 0, 10, 100, 540, 90)]
    [InlineData(0, 10, 10, 960, 980, 0)]
    [InlineData(0, -10, 10, 960, 100, 180)]
    [InlineData(10, 0, -10, 1820, 540, 270)]
    [InlineData(-10, 0, -10, 100, 540, 90)]
    public void IndicatorTakesTheEdgeOnTheObjectsSideAndTurnsByIt(float x, float y, float z, float arrowX, float arrowY, float angle)
    {
        GameObject arrow = null;
        Engine.Load(() =>
        {
            MainCamera(Vector3.zero, Vector3.zero);
            arrow = new GameObject("Arrow", typeof(RectTransform));
            GameObject target = new GameObject("Target");
            target.transform.position = new Vector3(x, y, z);
            target.AddComponent<Indicator>().arrow = arrow;
        });
        Engine.Step(Frame);
        Assert.Equal(arrowX, arrow.transform.position.x, 2);
        Assert.Equal(arrowY, arrow.transform.position.y, 2);
        Assert.Equal(angle, arrow.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void CharacterFallsAndWalksWhereTheCameraLooks()
    {
        GameObject character = null;
        Engine.Load(() =>
        {
            // Pitched 45 degrees and turned 90, the camera looks along +X.
            MainCamera(new Vector3(0, 10, 0), new Vector3(45, 90, 0));
            character = new GameObject("Character");
            character.transform.position = new Vector3(0, 5, 0);
            character.AddComponent<ThidPersonExampleController>();
        });
        Engine.Run(0.2f);
        // After 0.2 s y is 5 - 1.962 = 3.038, a steady 9.81 units per second.
        Assert.Equal(5 - 0.2f * 9.81f, character.transform.position.y, 2);
        Assert.Equal(0, character.transform.position.x);
        Assert.Equal(0, character.transform.position.z);

        // Forward input moves the character along the camera's level direction, +X, at 10 units
        // per second, facing it.
        Input.axes["Vertical"] = 1;
        Engine.Run(0.5f);
        Assert.Equal(10 * 0.5f, character.transform.position.x, 2);
        Assert.Equal(0, character.transform.position.z, 3);
        Assert.Equal(1, character.transform.forward.x, 3);
        // By the end of the run y must have come down to 0.5.
        Assert.Equal(0.5f, character.transform.position.y, 3);
    }

    [Fact]
    public void WithoutACameraTheBallRollsAlongWorldAxes()
    {
        GameObject ball = null;
        Engine.Load(() =>
        {
            ball = new GameObject("Ball");
            ball.transform.position = new Vector3(0, 0.5f, 0);
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<Collider>();
            ball.AddComponent<Ball1>();
            ball.AddComponent<BallUserControl>();
        });
        // No camera exists, so Horizontal input must push the ball along world +X.
        Input.axes["Horizontal"] = 1;
        Engine.Run(0.5f);
        Assert.True(ball.transform.position.x > 0.5f);
        Assert.Equal(0, ball.transform.position.z, 4);
    }

    static AlphaButtonClickMask Mask(bool readable)
    {
        // A 4 by 2 atlas: the sprite is its right half, a column at alpha 0.1 and one at 0.2.
        Texture2D atlas = new Texture2D(4, 2);
        for (int x = 0; x < 4; x++)
            for (int y = 0; y < 2; y++)
                atlas.SetPixel(x, y, new Color(1, 1, 1, x == 2 ? 0.1f : x == 3 ? 0.2f : 1));
        atlas.isReadable = readable;
        AlphaButtonClickMask mask = null;
        Engine.Load(() =>
        {
            GameObject button = new GameObject("Button", typeof(RectTransform));
            // The button spans 50 to 150 on both axes around (100, 100).
            button.transform.position = new Vector3(100, 100);
            ((RectTransform)button.transform).sizeDelta = new Vector2(100, 100);
            // Sprite rect (2, 0, 2, 2) takes atlas columns 2 and 3.
            button.AddComponent<Image>().sprite = new Sprite { texture = atlas, rect = new Rect(2, 0, 2, 2) };
            mask = button.AddComponent<AlphaButtonClickMask>();
        });
        // One frame lets the mask's start-up run, which is where the unreadable case logs.
        Engine.Step(Frame);
        return mask;
    }

    [Fact]
    public void ClicksPassOnlyWhereTheSpritesAlphaIsOverATenth()
    {
        ICanvasRaycastFilter filter = Mask(true);
        Assert.Empty(Debug.logs);
        // x = 125 lands in the right half of the button, column 3 at alpha 0.2, which passes.
        Assert.True(filter.IsRaycastLocationValid(new Vector2(125, 100), null));
        // x = 75 lands in column 2 at alpha 0.1, which is not over a tenth.
        Assert.False(filter.IsRaycastLocationValid(new Vector2(75, 100), null));
    }

    [Fact]
    public void UnreadableTextureLogsTheErrors()
    {
        Mask(false);
        Assert.Equal(2, Debug.logs.Count);
        Assert.Contains("not readable", Debug.logs[0]);
        // The expected text matches the logged message exactly as it is spelled.
        Assert.Contains("readbale Texture2D", Debug.logs[1]);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TapOrClickOnTheObjectExplodesItAndBesideItDoesNothing(bool click)
    {
        GameObject target = null;
        Engine.Load(() =>
        {
            MainCamera(Vector3.zero, Vector3.zero);
            target = new GameObject("Target");
            target.transform.position = new Vector3(0, 0, 10);
            target.AddComponent<ClickOrTapToExplode>();
            target.AddComponent<ExplosionListener>();
        });
        ExplosionListener listener = target.GetComponent<ExplosionListener>();
        // 1260 is 300 pixels right of centre and misses; 960 hits the target, which must come
        // second because a hit destroys it.
        foreach (float x in new[] { 1260f, 960f })
        {
            if (click)
            {
                Input.mousePosition = new Vector3(x, 540);
                Input.mouseButtonsDown.Add(0);
            }
            else Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(x, 540) } };
            Engine.Step(Frame);
            // Only the centre hit delivers the message and removes the object.
            Assert.Equal(x == 960, listener.heard);
            Assert.Equal(x == 960, target == null);
        }
    }

    [Fact]
    public void TimedRemovalWaitsItsTime()
    {
        GameObject go = new GameObject("Timed");
        go.AddComponent<DestroyAfterTime>().waitTime = 2;
        // At 1.9 seconds the object survives; 0.2 more passes the 2 second wait.
        Engine.Run(1.9f);
        Assert.False(go == null);
        Engine.Run(0.2f);
        Assert.True(go == null);
    }

    [Fact]
    public void FadeCompletedMessageRemovesTheObject()
    {
        GameObject go = new GameObject("Faded");
        go.AddComponent<DestroyOnFadeCompletion>();
        go.SendMessage("FadeCompleted");
        // Unity delays Destroy until the frame ends, so the object lives until the next step.
        Assert.False(go == null);
        Engine.Step(Frame);
        Assert.True(go == null);
    }

    [Fact]
    public void EventSystemIsMadeOnlyWhenThereIsNone()
    {
        Engine.Load(() => new GameObject("Checker").AddComponent<EventSystemChecker>());
        // With no event system present, the checker makes one whose StandaloneInputModule is
        // forced active.
        Assert.True(Object.FindObjectOfType<StandaloneInputModule>().forceModuleActive);
        Assert.NotNull(Object.FindObjectOfType<EventSystem>());

        Engine.Reset();
        Engine.Load(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("Checker").AddComponent<EventSystemChecker>();
        });
        // An existing EventSystem means the checker adds no input module.
        Assert.Null(Object.FindObjectOfType<StandaloneInputModule>());
    }
}
