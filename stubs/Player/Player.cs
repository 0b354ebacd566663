// Stand-in for the Unity player: starts a run of the engine on a data folder, builds the first scene, and
// takes the typed commands the README lists, printing what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public class Player
{
    static Player s_Current;
    Thread m_Ticker;
    volatile bool m_Stopped;
    long m_Frames;

    public Player(string dataPath, string server = null)
    {
        if (s_Current != null && s_Current.m_Ticker != null) { s_Current.m_Stopped = true; s_Current.m_Ticker.Join(); } // its frames end
        s_Current = this;
        Engine.Reset(dataPath);
        if (server != null)
        {
            NetConfig.HttpUrl = server.TrimEnd('/');
            NetConfig.SocketUrl = "ws" + NetConfig.HttpUrl.Substring(NetConfig.HttpUrl.IndexOf(':'));
        }
        Scene.Build();
    }

    public bool Quit { get { return Engine.QuitRequested; } }

    /// <summary>Runs the frames in real time, 30 a second, as Unity's player does, so that network replies arrive
    /// between frames; `frames N` then waits for N of them.</summary>
    public void RealTime()
    {
        m_Ticker = new Thread(() =>
        {
            for (DateTime next = DateTime.UtcNow; !Quit && !m_Stopped; next = next.AddSeconds(Engine.FrameTime))
            {
                lock (this) { if (!Quit) Engine.Frame(); Interlocked.Increment(ref m_Frames); }
                TimeSpan wait = next.AddSeconds(Engine.FrameTime) - DateTime.UtcNow;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
            }
        }) { IsBackground = true };
        m_Ticker.Start();
    }

    /// <summary>Runs one typed command; returns what it prints.</summary>
    public string Do(string line)
    {
        string[] parts = line.Trim().Split(' ');
        if (m_Ticker != null && parts[0] == "frames")
        {
            long until = Interlocked.Read(ref m_Frames) + (parts.Length > 1 ? int.Parse(parts[1]) : 1);
            while (!Quit && Interlocked.Read(ref m_Frames) < until) Thread.Sleep(5);
            return "";
        }
        lock (this) return Command(line);
    }

    string Command(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "frames":
                Engine.Frames(arg == null ? 1 : int.Parse(arg));
                break;
            case "show":
                return Show(arg);
            case "click":
                {
                    GameObject go = Find(arg);
                    UIButton button = go.GetComponent<UIButton>();
                    if (!go.activeInHierarchy || (button != null && !button.isEnabled)) return arg + " cannot be clicked\n";
                    // NGUI's UICamera sends OnClick to whatever its raycast hits, so a real click
                    // needs a collider in front; here the message goes straight to the named
                    // object.
                    go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
                    break;
                }
            case "type":
                {
                    string text = line.Trim();
                    Find(arg).GetComponent<UIInput>().value = text.Substring(text.IndexOf(arg, StringComparison.Ordinal) + arg.Length).Trim();
                    break;
                }
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                break;
            case "joy":
                Joystick(arg).JoystickTouch = new Vector2(Number(words[2]), Number(words[3]));
                break;
            case "joyend":
                Joystick(arg).JoystickTouch = Vector2.zero;
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                return "unknown command: " + words[0] + "\n";
        }
        if (Engine.QuitRequested) Engine.SendToAll("OnApplicationQuit");
        return "";
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static EasyJoystick Joystick(string name)
    {
        return Engine.Roots().SelectMany(r => r.GetComponentsInChildren<EasyJoystick>(true)).First(j => j.name == name);
    }

    /// <summary>An object by path from a root ("UIRoot/LoginPanel/startButton"), active or not.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        foreach (GameObject root in Engine.Roots())
        {
            if (root.name != parts[0]) continue;
            Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
            if (t != null) return t.gameObject;
        }
        throw new ArgumentException("no object " + path);
    }

    /// <summary>The active objects under path (all of the scene without one) that show something.</summary>
    public static string Show(string path)
    {
        StringBuilder sb = new StringBuilder();
        IEnumerable<GameObject> roots = path == null ? Engine.Roots() : new[] { Find(path) };
        foreach (GameObject root in roots) Show(root, 0, sb);
        return sb.ToString();
    }

    static bool Show(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeSelf) return false;
        StringBuilder mine = new StringBuilder();
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Behaviour && !((Behaviour)c).enabled) continue;
            if (c is UILabel) mine.Append(" label=\"").Append(UILabel.Plain(((UILabel)c).text).Replace("\n", "\\n")).Append('"');
            else if (c is UISprite) mine.Append(" sprite=").Append(((UISprite)c).spriteName);
            else if (c is SpriteRenderer) mine.Append(" sprite=").Append(((SpriteRenderer)c).sprite != null ? ((SpriteRenderer)c).sprite.name : "blank");
            else if (c is UIProgressBar) mine.Append(" value=").Append(((UIProgressBar)c).value.ToString("0.00", CultureInfo.InvariantCulture));
            else if (c is UIInput) mine.Append(" input=\"").Append(((UIInput)c).value).Append("\" default=\"").Append(((UIInput)c).defaultText).Append('"');
            else if (c is UIButton) mine.Append(((UIButton)c).isEnabled ? " [button]" : " [disabled]");
            else if (c is TextMesh) mine.Append(" text=\"").Append(((TextMesh)c).text).Append('"');
            else if (c is HPController) mine.Append(" hp=").Append(((HPController)c).HP.ToString("0", CultureInfo.InvariantCulture)).Append('/').Append(((HPController)c).MaxHP.ToString("0", CultureInfo.InvariantCulture));
        }
        StringBuilder children = new StringBuilder();
        bool shown = false;
        foreach (Transform child in go.transform) shown |= Show(child.gameObject, depth + 1, children);
        if (mine.Length == 0 && !shown) return false;
        Vector3 p = go.transform.position;
        sb.Append(new string(' ', depth * 2)).Append(go.name)
          .Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z))
          .Append(mine).Append('\n').Append(children);
        return true;
    }
}
