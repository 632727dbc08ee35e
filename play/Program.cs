// The start: plays the game screen from typed commands, one a line, and prints what a player sees.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Challenge challenge = null;
        if (args.Length > 0)
        {
            challenge = GameScene.LoadChallenges().Find(c => c.Index == int.Parse(args[0]));
            if (challenge == null)
            {
                Console.Error.WriteLine("no challenge " + args[0] + " in challenges.xml");
                Environment.Exit(2);
            }
        }
        GameScene.Build(challenge, args.Length > 1 ? args[1] : "GameScreen");
        const string HELP = "commands: hold N, wait N, tap N, press K, jump N, elements";
        Console.WriteLine(HELP);

        string line;
        while (!GameScene.Left() && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int n = 0;
            if (words.Length == 1 && words[0] == "elements")
            {
                Console.Write(GameScene.Elements());
                continue;
            }
            if (words.Length != 2 || !int.TryParse(words[1], out n))
            {
                Console.WriteLine(HELP);
                continue;
            }
            switch (words[0])
            {
            case "jump":
                // Poopy.SetJumping is a public call: a jump, then N frames untouched.
                GameScene.Player.SetJumping(Poopy.JUMP_FORCE);
                GameScene.Run(n, false);
                break;
            case "hold":
            case "wait":
                GameScene.Run(n, words[0] == "hold");
                break;
            case "tap":
                for (int i = 0; i < n; i++)
                {
                    GameScene.Run(1, true);
                    GameScene.Run(1, false);
                }
                break;
            case "press":
                if (!PopupManager.IsShowing() || n < 0 || n >= PopupManager.Buttons.Length)
                {
                    Console.WriteLine("no popup button " + n);
                    continue;
                }
                // The button is pressed during a frame, as on the engine.
                PopupManager.Press(n);
                GameScene.Run(1, false);
                break;
            default:
                Console.WriteLine(HELP);
                continue;
            }
            Console.WriteLine(GameScene.Status());
        }
    }
}
