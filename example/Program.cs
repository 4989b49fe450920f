// Reads commands from standard input, one a line: tap; wait SECONDS (60 frames a second);
// click BUTTON (play, continue, nothanks, leaderboard, rate); focus. After each, one line of the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
    public static void Main() {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Build();
        Engine.Frame();
        Console.WriteLine(Scene.Show());

        string line;
        while ((line = Console.ReadLine()) != null) {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;

            string note = null;
            switch (words[0]) {
                case "tap":
                    Engine.Tap();
                    Engine.Frame();
                    break;
                case "wait":
                    if (float.TryParse(words.ElementAtOrDefault(1), out var seconds)) Engine.Run(seconds);
                    else note = "wait takes seconds";
                    break;
                case "click":
                    note = Scene.Click(words.ElementAtOrDefault(1));
                    break;
                case "focus":
                    Engine.Focus(true);
                    break;
                default:
                    note = "unknown command: " + words[0];
                    break;
            }
            if (note != null) Console.WriteLine(note);
            Console.WriteLine(Scene.Show());
        }
    }
}
