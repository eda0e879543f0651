// The start: registers and loads scene "1", then plays it from standard input.
// A line "KEYS FRAMES" holds KEYS ("-" for none, or KeyCode names joined by "+") for FRAMES frames;
// "send OBJECT METHOD" sends a message to the object, as an animation event or a button does.
// After each line one status line is printed. Lines starting with "#" are skipped.
using System;
using System.Linq;
using Game;
using UnityEngine;

Host.Register(Constant.SCENE_NAME, Level.Build);
Host.Load(Constant.SCENE_NAME);
Console.WriteLine(Level.Status());
string line;
while (!Host.Quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#")) continue;
    if (words[0] == "send")
    {
        GameObject.Find(words[1]).SendMessage(words[2]);
    }
    else
    {
        Host.Hold(words[0] == "-" ? new KeyCode[0] : words[0].Split('+').Select(Enum.Parse<KeyCode>).ToArray());
        Host.Step(int.Parse(words[1]));
    }
    Console.WriteLine(Level.Status());
}
