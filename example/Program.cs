/*
 * Drives the level from standard input: each line is split on spaces and matched as a command that
 * sets the Move input, fires a scan or tutorial toggle, turns gizmo drawing on, or advances time.
 * A line that matches no form, or whose numbers don't parse, prints an unknown-line notice and
 * nothing else; every other line is followed by one status line of the level's state. Input ends
 * when ReadLine returns null.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Plays the host: reads typed lines as the keyboard and the editor, and prints what the screen shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var level = Level.Load();
        bool selected = false;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                switch (line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    case ["move", var x, var y, var z]:
                        InputAction.device["Move"] = new Vector3(Number(x), Number(y), Number(z));
                        break;
                    case ["scan"]:
                        level.controls.OnScan(default);
                        break;
                    case ["tuto"]:
                        level.controls.OnTuto(default);
                        break;
                    case ["select"]:
                        // Selection stays on: from then on, every line draws the ghost's gizmos
                        // before its status.
                        selected = true;
                        break;
                    // Engine.Run rounds to whole 0.02 s steps, so wait 1 runs 50 of them.
                    case ["wait", var seconds]:
                        Engine.Run(Number(seconds));
                        break;
                    default:
                        throw new FormatException();
                }
            }
            catch (FormatException)
            {
                Console.WriteLine("Unknown line: " + line);
                continue;
            }
            if (selected)
                level.ghost.SendMessage("OnDrawGizmosSelected");
            Console.WriteLine($"time {Time.time:0.00} | player {level.player.transform.position} | ghost {level.ghost.transform.position}"
                + $" | walking {level.controls.an.GetBool("IsWalking")} | light {level.cycle.allLights[0].GetComponent<Light>().intensity}"
                + $" | ghost shown {level.ghost.activeSelf} | ghost cam {level.controls.ghostCam.activeSelf} | tutorial {level.controls.tuto.activeSelf}"
                + $" | warning {level.cycle.indicator.activeSelf} | {level.cycle.fusesNumber.text} | {level.controls.scanCount.text}"
                + $" | win {level.ghostIA.winText.activeSelf} | lose {level.cycle.looseText.activeSelf} | credits {level.cycle.credits.activeSelf}");
        }
    }

    /// <summary>
    /// Invariant culture makes 0.5 parse alike everywhere; a bad number throws the FormatException
    /// caught above.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
}
