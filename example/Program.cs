/*
 * Drives the game without the Unity player: it builds scene 0 through Scene.Build and runs one
 * frame so the new behaviours get Awake and Start. It then reads commands from standard input,
 * applies each to the current scene and prints the scene's status after it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// The Unity player's part: loads the scene, then turns each line of input into the clicks and
// frames that the player would deliver, and prints the state after it.
SceneManager.sceneBuilder = Scene.Build;
// The builder has to be set first, because LoadScene calls it and a null delegate would throw.
SceneManager.LoadScene(0);
// Nothing has run since the build, and this frame gives the active new behaviours Awake and Start
// before the first status.
Engine.RunFrame();
Console.WriteLine(Scene.Current.Status());

string line;
while ((line = Console.ReadLine()) != null)
{
    // Blank or space-only lines give no words and are skipped.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    var s = Scene.Current;
    try
    {
        switch (words[0])
        {
            // "frames n" runs n frames, and zero or a negative n runs none.
            case "frames": for (int i = int.Parse(words[1]); i > 0; i--) Engine.RunFrame(); break;
            case "open": s.shop.OnOpen(); break;
            case "upgrade": s.rows[int.Parse(words[1])].Buy(); break;
            case "money": s.testPanel.AddMoney(int.Parse(words[1])); break;
            // Only health or endurance is accepted, and any other word throws FormatException,
            // which is reported as an unknown command.
            case "refill": s.testPanel.Refill(words[1] switch { "health" => s.health, "endurance" => s.endurance, _ => throw new FormatException() }); break;
            // Of all the commands, only clear and frames run a frame before the status is printed.
            case "clear": s.testPanel.ClearPlayerPrefs(); Engine.RunFrame(); break;
            case "sprint" when words[1] == "down": s.sprintButton.OnPointerDown(new PointerEventData()); break;
            case "sprint" when words[1] == "up": s.sprintButton.OnPointerUp(new PointerEventData()); break;
            // Sets x and z from the two numbers and puts y at 0.
            case "move": s.player.transform.position = new Vector3(float.Parse(words[1]), 0, float.Parse(words[2])); break;
            case "damage": s.health.ApplyDamage(float.Parse(words[1]), true); break;
            case "regen": s.health.Regen(float.Parse(words[1])); break;
            case "resurrect": s.health.Resurrect(); break;
            case "status": break;
            default: throw new FormatException();
        }
        // The status comes from Scene.Current, not s, so a scene that is built again during the
        // command is the one printed.
        Console.WriteLine(Scene.Current.Status());
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        // Unknown words and unparsable numbers throw FormatException, and missing words or a row
        // number outside the three rows throw IndexOutOfRangeException; any other exception is not
        // caught here.
        Console.WriteLine("unknown command: " + line);
    }
}
