/*
 * Boots the game at the initialize scene and then plays it from standard input, one command per
 * line, until a quit command, the end of input, or Engine.quitRequested. Commands turns each
 * command into simulated mouse or Escape input, or a direct button invocation, and advances Engine
 * frames and game time between steps. Show and Click both rely on Paths, which names every object
 * in the active scene by its place in the hierarchy, so a path printed by show can be passed
 * straight to click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game at the boot scene and plays it by typed commands, one a line on standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // A --seed with nothing after it is ignored, and a value that is not an integer makes
        // int.Parse throw before the game boots. Seeding happens before Boot, so every random draw
        // the scenes make repeats for the same seed.
        int seedAt = Array.IndexOf(args, "--seed");
        if (seedAt >= 0 && seedAt + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[seedAt + 1]));

        Commands.Boot();
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        string line;
        // quitRequested is checked before each read, so a quit raised by the game ends the loop
        // without waiting for another line.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Blank lines are neither echoed nor run, and no game time passes for them; this also
            // guarantees that Execute always gets at least one word.
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (!Commands.Execute(line)) break;
        }
        if (Engine.quitRequested) Console.WriteLine("the game quit");
    }
}

/// <summary>Turns each command into the input a player gives on the phone, then lets game time pass.</summary>
public static class Commands
{
    static readonly Vector3 middle = new Vector3(540, 960, 0);

    /// <summary>Registers the scenes and starts at the boot scene, letting its routing finish.</summary>
    public static void Boot()
    {
        Scenes.Register();
        Engine.Start("initialize");
        Engine.Run(2f);
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Execute(string line)
    {
        // The line is split into at most two parts: the command word and everything after it. For
        // example, "click Canvas/HelpButton" gives the command "click" and the argument
        // "Canvas/HelpButton", so an argument may contain spaces. A blank line would leave words
        // empty and make words[0] throw.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        Engine.StartPending();
        switch (words[0])
        {
            case "swipe":
                Vector3 way;
                switch (argument)
                {
                    case "up": way = new Vector3(0, 200, 0); break;
                    case "down": way = new Vector3(0, -200, 0); break;
                    case "left": way = new Vector3(-200, 0, 0); break;
                    case "right": way = new Vector3(200, 0, 0); break;
                    default: Console.WriteLine("swipe takes up, down, left or right"); return true;
                }
                // A swipe is a press at middle, a move of 200 units in its own frame, and then a
                // release, so the game sees a drag. For "up" the pointer goes from (540, 960) to
                // (540, 1160).
                Press(middle);
                Input.mousePosition = middle + way;
                Engine.Frame();
                Release();
                // A swipe returns here, so it gets one second of game time instead of the half
                // second given at the end.
                Engine.Run(1f);
                return true;
            case "tap":
                // The press and release happen in consecutive frames at the same point, with no
                // movement.
                Press(middle);
                Release();
                break;
            case "click":
                Click(argument);
                break;
            case "back":
                // Escape is held for one frame and released for the next, so a script that polls
                // for the key going down or up sees each change once.
                Input.SetKey(KeyCode.Escape, true);
                Engine.Frame();
                Input.SetKey(KeyCode.Escape, false);
                Engine.Frame();
                break;
            case "wait":
                // The invariant culture makes "0.5" parse the same way whatever the machine's
                // locale. The early return means "wait 2" advances exactly two seconds.
                if (float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) Engine.Run(seconds);
                else Console.WriteLine("wait takes a number of seconds");
                return true;
            case "pause":
                Engine.SendApplicationPause(true);
                break;
            case "resume":
                Engine.SendApplicationPause(false);
                break;
            case "show":
                Console.Write(Show());
                return true;
            case "quit":
                // Returning false makes Main leave its loop. The quit command itself passes no
                // game time.
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0] + " (swipe, tap, click, back, wait, pause, resume, show, quit)");
                return true;
        }
        // Reached only by tap, click, back, pause and resume, which each get half a second of game
        // time afterwards.
        Engine.Run(0.5f);
        return true;
    }

    static void Press(Vector3 at)
    {
        Input.mousePosition = at;
        Input.SetMouseButton(true);
        Engine.Frame();
    }

    static void Release()
    {
        Input.SetMouseButton(false);
        Engine.Frame();
    }

    static void Click(string path)
    {
        // Click calls onClick directly, without a pointer raycast. It first checks that the button
        // is active and interactable, so a button the player could not press is refused. An
        // unknown path gives null from Find, and the ?. skips GetComponent.
        Button button = Find(path)?.GetComponent<Button>();
        if (button == null) Console.WriteLine("no button at " + path);
        else if (!button.gameObject.activeInHierarchy) Console.WriteLine("refused: " + path + " is not active");
        else if (!button.interactable) Console.WriteLine("refused: " + path + " is not interactable");
        else button.onClick.Invoke();
    }

    // Each object's path from its root; a later sibling of the same name gets "#2", "#3", ...
    static IEnumerable<KeyValuePair<string, GameObject>> Paths()
    {
        // The objects are listed depth-first, each parent before its children and siblings in
        // hierarchy order. The list is rebuilt on every call, so it always reflects the current
        // scene.
        List<KeyValuePair<string, GameObject>> found = new List<KeyValuePair<string, GameObject>>();
        Walk(SceneManager.GetActiveScene().GetRootGameObjects().Select(go => go.transform), string.Empty, found);
        return found;
    }

    static void Walk(IEnumerable<Transform> level, string prefix, List<KeyValuePair<string, GameObject>> found)
    {
        Dictionary<string, int> seen = new Dictionary<string, int>();
        foreach (Transform t in level)
        {
            // The count is kept per parent level. Two children of the same parent that are both
            // named "CloseButton" become "…/CloseButton" and "…/CloseButton#2", while CloseButtons
            // under different parents each keep the plain name.
            seen[t.name] = seen.TryGetValue(t.name, out int n) ? n + 1 : 1;
            string path = prefix + t.name + (seen[t.name] > 1 ? "#" + seen[t.name] : string.Empty);
            found.Add(new KeyValuePair<string, GameObject>(path, t.gameObject));
            // Enumerating a Transform yields its direct children, so the walk recurses into every
            // descendant with this object's path as the prefix.
            Walk(t.Cast<Transform>(), path + "/", found);
        }
    }

    public static GameObject Find(string path)
    {
        // The first matching path wins. When nothing matches, the default KeyValuePair gives a
        // null Value.
        return Paths().FirstOrDefault(p => p.Key == path).Value;
    }

    /// <summary>The scene, its active texts, pictures and buttons, the music, and in a game the board.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (KeyValuePair<string, GameObject> p in Paths())
        {
            // Inactive objects are skipped, and so are their descendants, because
            // activeInHierarchy is false for those too.
            if (!p.Value.activeInHierarchy) continue;
            Text text = p.Value.GetComponent<Text>();
            Image image = p.Value.GetComponent<Image>();
            Button button = p.Value.GetComponent<Button>();
            // Newlines are escaped so that each entry stays on one output line.
            if (text != null) sb.AppendLine("text " + p.Key + ": " + text.text.Replace("\n", "\\n"));
            if (image != null && image.sprite != null) sb.AppendLine("image " + p.Key + ": " + image.sprite.name);
            if (button != null) sb.AppendLine("button " + p.Key + (button.interactable ? string.Empty : " (not interactable)"));
        }
        BgmController bgm = UnityEngine.Object.FindObjectOfType<BgmController>();
        if (bgm != null) sb.AppendLine("music: " + bgm.GetName() + (bgm.audioS.isPlaying ? string.Empty : " (stopped)"));
        GameMaster gm = UnityEngine.Object.FindObjectOfType<GameMaster>();
        if (gm != null) AppendBoard(sb, gm);
        return sb.ToString();
    }

    /// <summary>A square as `show` prints it: P3, E2+1, or '.' when empty.</summary>
    public static string Piece(NumberController n)
    {
        if (n == null) return ".";
        // For example, a player piece with base 3 and plus 1 prints as "P3+1", and an enemy piece
        // with base 2 and no plus prints as "E2".
        string piece = (n.PlayerSide == NumberController.PLAYER_SIDE.PLAYER ? "P" : "E") + n.GetBaseNumber();
        return n.GetPlusNumber() == 0 ? piece : piece + "+" + n.GetPlusNumber();
    }

    // Rows from the top (up is the higher y) to the bottom.
    static void AppendBoard(StringBuilder sb, GameMaster gm)
    {
        SquareController[,] squares = gm.GetSquares();
        // The board is taken to be square: the length of dimension 0 bounds both x and y.
        int size = squares.GetLength(0);
        sb.AppendLine("board:");
        for (int y = size - 1; y >= 0; y--)
        {
            // Each square is padded to four characters before joining, which keeps the columns
            // aligned. A two-wide row holding P3 and an empty square gives "P3   .", because the
            // trailing padding is trimmed.
            sb.AppendLine(string.Join(" ", Enumerable.Range(0, size).Select(x => Piece(squares[x, y].GetNumber()).PadRight(4))).TrimEnd());
        }
        sb.AppendLine("next: " + Piece(gm.nextArea.GetNumber()));
        sb.AppendLine("score: " + gm.GetScore());
        sb.AppendLine((gm.GetMode() == GameMaster.MODE.NIGHT ? "night, day in " : "day, night in ") + gm.nightCountText.text);
    }
}
