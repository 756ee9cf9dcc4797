// The start: plays Unity's part. It loads a scene, then reads commands from standard input, one a
// line, until the input ends or Quit is called (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
Host.Load(args.Length > 0 ? args[0] : "MainMenu");
string line;
while (!Host.QuitCalled && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        Command(words);
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
}

static void Command(string[] words)
{
    switch (words.FirstOrDefault())
    {
        case "frames":
            Host.Run(int.Parse(words[1]));
            Screen();
            break;
        case "key":
            Host.PressKey(Enum.Parse<KeyCode>(words[1], true));
            break;
        case "axis":
            Host.SetAxis(string.Join(" ", words[1..^1]), float.Parse(words[^1]));
            break;
        case "button" when words[2] == "down" || words[2] == "up":
            Host.SetButton(words[1], words[2] == "down");
            break;
        case "mouse":
            Host.SetMouse(float.Parse(words[1]), float.Parse(words[2]));
            break;
        case "click":
            GameObject target = GameObject.Find(words[1]) ?? throw new Exception("no active object " + words[1]);
            (MonoBehaviour script, MethodInfo method) = target.GetComponents<MonoBehaviour>().Select(c => (c, c.GetType().GetMethod(words[2])))
                .FirstOrDefault(m => m.Item2 != null);
            (method ?? throw new Exception("no method " + words[2] + " on " + words[1])).Invoke(script, null);
            break;
        case "spawn":
            GameObject prefab = Host.Prefabs.FirstOrDefault(p => p.name == words[1]) ?? throw new Exception("no prefab " + words[1]);
            UnityEngine.Object.Instantiate(prefab, new Vector3(float.Parse(words[2]), float.Parse(words[3])), Quaternion.identity);
            break;
        default:
            throw new Exception("unknown command: " + string.Join(" ", words));
    }
}

// What a player would see: the scene, time, cursor and each active object.
static void Screen()
{
    Console.WriteLine($"{Host.Scene}  time {Time.time:0.00}  timeScale {Time.timeScale}  cursor {(Cursor.visible ? "visible" : "hidden")} {Cursor.lockState}");
    foreach (GameObject gameObject in Host.Objects.Where(o => o.activeInHierarchy))
    {
        Vector3 position = gameObject.transform.position;
        string shown = $"  {gameObject.name} ({position.x:0.00}, {position.y:0.00})";
        Text text = gameObject.GetComponent<Text>();
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        BulletSourceScript source = gameObject.GetComponent<BulletSourceScript>();
        if (text != null)
        {
            shown += " \"" + text.text + "\"";
        }
        double alpha = sprite == null ? 255 : Math.Round(sprite.color.a * 255);
        if (sprite != null && !sprite.enabled)
        {
            shown += " hidden";
        }
        else if (alpha != 255)
        {
            shown += " alpha " + alpha;
        }
        if (source != null && source.enabled)
        {
            shown += " firing " + source.xmlFile.name;
        }
        Console.WriteLine(shown);
    }
}
