using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Ball;

/// <summary>
/// Plays one round as the host: saves what the main menu would ("PlayerName" and "Ball" from the
/// arguments, music on), loads the game scene and steps frames with the player holding forward
/// from the start until the end screen shows, printing what the screen shows once a second.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.SetString("PlayerName", args.Length > 0 ? args[0] : "");
        PlayerPrefs.SetInt("Ball", args.Length > 1 ? int.Parse(args[1]) : 1);
        PlayerPrefs.SetInt("Music", 1);

        GamePlayScript game = GameScene.Load();
        Ball ball = game.Player.GetComponent<Ball>();
        Text killText = game.Ball1.GetComponent<SimpleAi1>().killText;
        Text[] names = { game.Ai1, game.Ai2, game.Ai3, game.Ai4 };
        Text[] points =
        {
            game.Ball1.GetComponent<SimpleAi1>().playerpointsText, game.Ball2.GetComponent<SimpleAi2>().playerpointsText,
            game.Ball3.GetComponent<SimpleAi3>().playerpointsText, game.Ball4.GetComponent<SimpleAi4>().playerpointsText,
        };

        for (int frame = 1; !game.GameEndScreen.activeSelf && frame < 60 * (GameScene.RoundTime + 10); frame++)
        {
            // The player holds forward once the round has started.
            Input.axes["Vertical"] = game.PlayScreen.activeSelf ? 1 : 0;
            Engine.Step(1f / 60);
            if (frame % 60 != 0) continue;
            string line = game.counterText.gameObject.activeSelf ? "counter " + game.counterText.text : "time " + ball.timeText.text;
            line += " | " + game.PlayerNameText.text + " " + ball.playerpointsText.text;
            for (int i = 0; i < 4; i++) line += " | " + names[i].text + " " + points[i].text;
            Console.WriteLine(line + (killText.text == "" ? "" : " | " + killText.text));
        }

        Text[] endNames = { game.Ai1Screen, game.Ai2Screen, game.Ai3Screen, game.Ai4Screen };
        Console.WriteLine("Final points:");
        Console.WriteLine(game.PlayerNameText.text + ": " + ball.playerpointsText.text);
        for (int i = 0; i < 4; i++) Console.WriteLine(endNames[i].text + ": " + points[i].text);
    }
}
