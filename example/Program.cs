// The start: builds the Start scene, then reads commands, one a line, until EOF or quit.
using System;
using System.Globalization;
using Example;
using UnityEngine;

// Invariant culture makes float.Parse read "0.5" with a dot whatever the machine's locale, and
// keeps the numbers that Show prints in the same form.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
using var scenes = new Scenes();
string line;
// HasQuit is checked first, so a quit raised by game code ends the loop before another line is
// read.
while (!scenes.HasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // Guard prints a command's failure and the loop goes on. A missing word
    // (IndexOutOfRangeException) and an unparsable number are among such failures.
    Scenes.Guard(() =>
    {
        switch (words[0])
        {
            case "press":
                // Four or more words send a Vector2, so "press Move 0 1" gives (0, 1). Otherwise
                // the value is 1f, as for a button.
                scenes.Press(words[1], words.Length > 3 ? new Vector2(float.Parse(words[2]), float.Parse(words[3])) : 1f);
                break;
            case "release":
                scenes.Release(words[1]);
                break;
            case "enter":
            case "exit":
                scenes.Contact(words[1], words[2], words[0] == "enter");
                break;
            case "step":
                scenes.Step(words.Length > 1 ? int.Parse(words[1]) : 1);
                break;
            case "wait":
                scenes.Wait(int.Parse(words[1]));
                break;
            case "slide":
                scenes.Slide(words[1], float.Parse(words[2]));
                break;
            case "show":
                scenes.Show(words[1]);
                break;
            default:
                if (words.Length < 2) throw new CommandException($"unknown command {words[0]}");
                // Any other first word is an object name and the second is a method, so "Chest0
                // Foo bar" sends Foo with argument "bar" to Chest0.
                scenes.Call(words[0], words[1], words.Length > 2 ? words[2] : null);
                break;
        }
    });
    // Runs after every command, even a failed one, so posted continuations run and newly active
    // objects start.
    scenes.Frame();
}
