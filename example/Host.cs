/*
 * The example host: Unity's part for the game's scripts on the engine stand-in. It sets the save
 * folder, builds scene 0 and runs its first frame, then turns each typed line into the player's
 * input, then runs a frame (1/60 s). "frames N" runs N frames; the end of input ends the run.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The fixed step that each Engine.Frame call gets: 60 calls make one second of game time, so
    /// "frames 120" runs two seconds.
    /// </summary>
    public const float frameTime = 1 / 60f;

    static void Main ()
    {
        // The save folder lies under the current working directory, so runs started from different
        // folders keep different saves.
        Start(Path.Combine(Directory.GetCurrentDirectory(), "save"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    /// <summary>
    /// The order matters: the folder and persistentDataPath are set and the scene builders
    /// registered before LoadScene(0) builds the scene and its first frame runs.
    /// </summary>
    public static void Start (string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Scenes.Register();
        Engine.LoadScene(0);
        Frames(1);
    }

    public static void Command (string line)
    {
        // Empty entries are dropped, so extra spaces do no harm, and a blank line gives no words
        // and runs no frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        // A missing word or a bad number throws inside this block; Engine.Report gets the
        // exception, and the frame below still runs.
        try
        {
            switch (w[0])
            {
                case "frames":
                    // Returns before the closing frame, so "frames 3" runs exactly three frames.
                    Frames(int.Parse(w[1]));
                    return;
                case "tap":
                    //a tap on the world, not on the UI, deselects
                    EventSystem.current?.SetSelectedGameObject(null);
                    Input.SetMouse(new Vector3(float.Parse(w[1]), Screen.height / 2, 0), true);
                    break;
                case "drag":
                    // This works like tap but keeps the selection. After a tap the button is
                    // already held, so this frame sees it held, not newly pressed.
                    Input.SetMouse(new Vector3(float.Parse(w[1]), Screen.height / 2, 0), true);
                    break;
                case "release":
                    Input.SetMouse(Input.mousePosition, false);
                    break;
                case "key":
                    // The word must name a KeyCode member exactly, as in "key Escape". Any other
                    // word throws and is reported.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                    break;
                case "click":
                    Click(w[1]);
                    break;
                case "touch":
                case "stay":
                    // The optional fourth word is how many B objects take part, so "touch Cup Ball
                    // 3" reaches three balls.
                    Touch(w[0] == "touch" ? "OnTriggerEnter" : "OnTriggerStay", w[1], w[2], w.Length > 3 ? int.Parse(w[3]) : 1);
                    break;
                case "look":
                    Look();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    return;
            }
        }
        catch (Exception ex)
        {
            Engine.Report(ex);
        }
        // Each command that gets this far ends with one frame, so the scripts see the new input in
        // that frame.
        Frames(1);
    }

    static void Frames (int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Frame(frameTime);
        }
    }

    static GameObject Find (string name)
    {
        // Matches the name exactly. When several active objects share it, the first one that
        // ActiveObjects gives wins.
        GameObject go = Engine.ActiveObjects().FirstOrDefault(g => g.name == name);
        if (go == null)
        {
            Console.WriteLine("no active object " + name);
        }
        return go;
    }

    //as the EventSystem would: select, pointer down, pointer up, then the button's onClick
    static void Click (string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            return;
        }
        EventSystem.current?.SetSelectedGameObject(go.GetComponent<Selectable>() ? go : null);
        PointerEventData data = new PointerEventData(EventSystem.current);
        foreach (IPointerDownHandler handler in go.GetComponents<IPointerDownHandler>())
        {
            handler.OnPointerDown(data);
        }
        foreach (IPointerUpHandler handler in go.GetComponents<IPointerUpHandler>())
        {
            handler.OnPointerUp(data);
        }
        Button button = go.GetComponent<Button>();
        // Pointer handlers run even on a button that is not interactable; only onClick needs it to
        // be interactable.
        if (button && button.interactable)
        {
            button.onClick.Invoke();
        }
    }

    //the host's physics: A nearest the camera gets the contact message from the n Bs nearest it
    static void Touch (string message, string a, string b, int n)
    {
        Vector3 cam = Camera.main.transform.position;
        var all = Engine.ActiveObjects();
        // When several objects share A's name, the one nearest the camera is chosen.
        GameObject target = all.Where(g => g.name == a).OrderBy(g => Vector3.Distance(g.transform.position, cam)).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("no active object " + a);
            return;
        }
        // Only Bs with an enabled Collider count. With fewer than n, all of them get the message;
        // with none, nothing is sent, but Command still runs a frame.
        var others = all.Where(g => g.name == b && g.GetComponent<Collider>() is Collider c && c.enabled)
            .OrderBy(g => Vector3.Distance(g.transform.position, target.transform.position)).Take(n).ToList();
        foreach (GameObject other in others)
        {
            target.SendMessage(message, other.GetComponent<Collider>());
        }
    }

    static void Look ()
    {
        // Prints the camera position, then each active Text as its object name and text, then all
        // active button names on one line.
        Console.WriteLine("camera " + Camera.main.transform.position);
        var all = Engine.ActiveObjects();
        foreach (GameObject go in all.Where(g => g.GetComponent<Text>()))
        {
            Console.WriteLine(go.name + ": " + go.GetComponent<Text>().text);
        }
        Console.WriteLine("buttons: " + string.Join(", ", all.Where(g => g.GetComponent<Button>()).Select(g => g.name)));
    }
}
