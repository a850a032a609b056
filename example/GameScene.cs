/*
 * Builds the playable game scene from code and loads it through the scene manager. Load registers
 * the build's scene list and hooks the loaded callback so that Build runs when the scene named by
 * Name arrives. It then steps one zero-length frame, whose end calls SceneManager.Flush, before
 * reading GamePlayScript.instance. Build creates the camera rig, two prefab templates, the UI
 * screens and labels, five spawn sets, 200 small objects plus cars and buildings, the player and
 * four rival balls, and wires them all into the fields of one GamePlayScript.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Vehicles.Ball;

/// <summary>
/// The game scene, built in code as the scene file would set it up: camera, UI, spawn points, the
/// player, four rivals and a small town of objects to absorb. Art is left out.
/// </summary>
public static class GameScene
{
    public const string Name = "Game";
    /// <summary>
    /// Round length in seconds. It becomes the player's Ball.totalTime, and Program caps its frame
    /// loop at 60 * (RoundTime + 10), which is 1800 frames for 20.
    /// </summary>
    public const float RoundTime = 20;

    /// <summary>Registers the build's scenes and loads this one, as the main menu does.</summary>
    public static GamePlayScript Load()
    {
        SceneManager.scenesInBuild = new[] { "MainMenu", Name };
        // The name check keeps other scenes, such as MainMenu, from triggering Build.
        SceneManager.sceneLoaded = scene => { if (scene.name == Name) Build(); };
        SceneManager.LoadScene(Name);
        // A frame of zero seconds, so Time.time does not advance, but the frame's end still runs
        // SceneManager.Flush.
        Engine.Step(0);
        return GamePlayScript.instance;
    }

    static void Build()
    {
        // The pivot sits 10 up and 14 behind the origin, and the camera is its child at the same
        // point. The positive x angle of 25 degrees pitches the camera's forward downward.
        GameObject pivot = Add("CameraPivot", null, new Vector3(0, 10, -14));
        GameObject cam = Add("Main Camera", pivot, pivot.transform.position);
        cam.tag = "MainCamera";
        cam.transform.eulerAngles = new Vector3(25, 0, 0);
        cam.AddComponent<Camera>();
        Add("EventSystemChecker", null, Vector3.zero).AddComponent<EventSystemChecker>();

        // Engine.Asset takes each template out of the scene's object list, so it neither runs nor
        // is found, and only its copies take part.
        GameObject blast = new GameObject("BlastParticles");
        blast.AddComponent<DestroyAfterTime>().waitTime = 1;
        Engine.Asset(blast);
        GameObject plusText = new GameObject("UpdateText", typeof(RectTransform), typeof(Text));
        Engine.Asset(plusText);

        // All three screens start inactive; Program takes PlayScreen becoming active as the start
        // of the round.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        GameObject playScreen = Panel("PlayScreen", canvas, false);
        GameObject pausedDialogue = Panel("PausedDialouge", canvas, false);
        GameObject endScreen = Panel("GameEndScreen", canvas, false);

        GameObject gamePlayObject = Add("GamePlay", null, Vector3.zero);
        GamePlayScript game = gamePlayObject.AddComponent<GamePlayScript>();
        game.counterText = Label("Counter", canvas, "");
        game.PlayerNameText = Label("PlayerName", canvas, "");
        game.PlayScreen = playScreen;
        game.PausedDialouge = pausedDialogue;
        game.GameEndScreen = endScreen;
        // PlayButton and Drop are children of PlayScreen, so they are active in the hierarchy only
        // while that screen is.
        game.PlayButton = Panel("PlayButton", playScreen, true);
        game.drop = Panel("Drop", playScreen, true).AddComponent<Button>();
        game.BlastParticles = blast;
        // Each pause button forwards its click to the matching GamePlayScript handler.
        Button("Resume", pausedDialogue).onClick.AddListener(game.ResumeClicked);
        Button("Home", pausedDialogue).onClick.AddListener(game.HomeClicked);
        Button("Restart", pausedDialogue).onClick.AddListener(game.RestartClicked);

        // Five spawn sets: the player stands at the set, the rivals at its four children.
        game.Positions = new GameObject[5];
        // Spawn i stands at x = -10 + 4i, that is -10, -6, -2, 2 or 6. Its four rival children
        // take absolute corner positions shifted by i: for i = 2, Rival1 is at (-22, 0.5, 7) and
        // Rival3 at (-22, 0.5, 48).
        for (int i = 0; i < 5; i++)
        {
            game.Positions[i] = Add("Spawn" + i, null, new Vector3(-10 + 4 * i, 0.5f, 0));
            Add("Rival1", game.Positions[i], new Vector3(-22, 0.5f, 5 + i));
            Add("Rival2", game.Positions[i], new Vector3(22, 0.5f, 5 + i));
            Add("Rival3", game.Positions[i], new Vector3(-22, 0.5f, 50 - i));
            Add("Rival4", game.Positions[i], new Vector3(22, 0.5f, 50 - i));
        }

        // Rows of small things ahead of the spawn points, then cars and buildings.
        GameObject smallObjects = Add("SmallObjects", null, Vector3.zero);
        // 20 rows by 10 columns gives 200 objects, with x from -18 to 18 in steps of 4 and z from
        // 3 to 60 in steps of 3. Rows 0 to 14 (150 objects) are tagged smallobjects and rows 15 to
        // 19 (50) item2.
        for (int row = 0; row < 20; row++)
            for (int column = 0; column < 10; column++)
                Thing(row < 15 ? "smallobjects" : "item2", smallObjects, new Vector3(-18 + 4 * column, 0.3f, 3 + 3 * row), 0.3f);
        GameObject town = Add("Town", null, Vector3.zero);
        // Three cars at x = -10, 0 and 10 on z = 64, just beyond the last row at z = 60, with two
        // larger buildings behind them at z = 70.
        for (int column = 0; column < 3; column++)
            Thing("car", town, new Vector3(-10 + 10 * column, 1, 64), 1);
        Thing("small_buildings", town, new Vector3(-8, 2, 70), 2);
        Thing("small_buildings", town, new Vector3(8, 2, 70), 2);

        GameObject player = Add("Player", null, Vector3.zero);
        player.tag = "Player";
        player.AddComponent<Rigidbody>().drag = 2;
        player.AddComponent<Collider>();
        Add("Pieces", player, Vector3.zero);
        // Ball starts disabled, and the engine calls neither Start nor Update on a disabled
        // behaviour, so the player stays idle until something enables it.
        Ball ball = player.AddComponent<Ball>();
        ball.enabled = false;
        ball.Balls = new GameObject[3];
        // Skin1 to Skin3 are all hidden and kept in Ball.Balls in that order.
        for (int i = 0; i < 3; i++)
        {
            ball.Balls[i] = Add("Skin" + (i + 1), player, Vector3.zero);
            ball.Balls[i].AddComponent<MeshRenderer>();
            ball.Balls[i].SetActive(false);
        }
        ball.pivotTrans = pivot.transform;
        ball.mainCam = cam.GetComponent<Camera>();
        ball.totalTime = RoundTime;
        ball.playerpointsText = Label("Points", playScreen, "0");
        ball.powerText = Label("Power", playScreen, "1");
        ball.timeText = Label("Time", playScreen, "");
        ball.UpdateText = plusText;
        ball.parentOfText = Panel("Texts", playScreen, true);
        // Ball1 rolls the rigidbody and BallUserControl feeds it input each physics step.
        player.AddComponent<Ball1>();
        player.AddComponent<BallUserControl>();
        game.Player = player;

        Text killText = Label("KillText", playScreen, "");
        GameObject[] rivals = new GameObject[4];
        // Rival i gets the i-th script, SimpleAi1 for Ai1 up to SimpleAi4 for Ai4.
        Type[] scripts = { typeof(SimpleAi1), typeof(SimpleAi2), typeof(SimpleAi3), typeof(SimpleAi4) };
        // Slots 0 to 3 hold the play-screen labels and slots 4 to 7 the end-screen labels, so
        // rival i's pair sits at i and i + 4.
        Text[] names = new Text[8];
        for (int i = 0; i < 4; i++)
        {
            rivals[i] = Add("Ai" + (i + 1), null, Vector3.zero);
            rivals[i].AddComponent<Rigidbody>();
            rivals[i].AddComponent<Collider>();
            // The four scripts share their field names but no type.
            dynamic ai = rivals[i].AddComponent(scripts[i]);
            // Because ai is dynamic, these assignments bind at run time: a field missing from one
            // script throws only when Build reaches it.
            ai.enabled = false;
            ai.speed = 6;
            ai.playerpointsText = Label("Ai" + (i + 1) + "Points", playScreen, "0");
            ai.AiballPower = Label("Ai" + (i + 1) + "Power", playScreen, "1");
            // All four rivals share one kill label, the same SmallObjects and Town parents, and
            // the blast template.
            ai.killText = killText;
            ai.SmallObjects = smallObjects;
            ai.parentObj = town;
            ai.BlastParticles = blast;
            // Each Indicator points at the player and drives its own hidden arrow. Like the
            // script, it starts disabled.
            Indicator indicator = rivals[i].AddComponent<Indicator>();
            indicator.enabled = false;
            indicator.player = player;
            indicator.arrow = Panel("Arrow" + (i + 1), playScreen, false);
            names[i] = Label("Ai" + (i + 1), playScreen, "");
            names[i + 4] = Label("Ai" + (i + 1) + "Screen", endScreen, "");
        }
        game.Ball1 = rivals[0];
        game.Ball2 = rivals[1];
        game.Ball3 = rivals[2];
        game.Ball4 = rivals[3];
        game.Ai1 = names[0];
        game.Ai2 = names[1];
        game.Ai3 = names[2];
        game.Ai4 = names[3];
        game.Ai1Screen = names[4];
        game.Ai2Screen = names[5];
        game.Ai3Screen = names[6];
        game.Ai4Screen = names[7];
    }

    /// <summary>
    /// The position is in world space. The transform keeps world positions, so parenting afterwards
    /// leaves the object where it is.
    /// </summary>
    static GameObject Add(string name, GameObject parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// The parent must not be null, because its transform is read without a check. The
    /// RectTransform makes this a UI object.
    /// </summary>
    static GameObject Panel(string name, GameObject parent, bool active)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        Text label = Panel(name, parent, true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, GameObject parent)
    {
        return Panel(name, parent, true).AddComponent<Button>();
    }

    /// <summary>
    /// The same string serves as name and tag, and radius sizes the collider.
    /// </summary>
    static void Thing(string tag, GameObject parent, Vector3 position, float radius)
    {
        GameObject go = Add(tag, parent, position);
        go.tag = tag;
        go.AddComponent<Collider>().radius = radius;
    }
}
