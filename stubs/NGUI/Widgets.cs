// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UIPanel, UIRoot, UIProgressBar, UISlider, UIGrid,
// UIAtlas): they hold what they show (text, sprite, size, colour, value) for the screen printout; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = new Color(1f, 1f, 1f, 1f);
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public virtual int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 24;
    /// <summary>A label whose width is not set sizes itself to its text, as NGUI's ResizeFreely.</summary>
    [SerializeField] bool mResizeFreely = true;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public override int width
    {
        get { return mResizeFreely ? Measure(mText) : mWidth; }
        set { mWidth = value; mResizeFreely = false; }
    }

    /// <summary>The text without NGUI's colour codes ([ff0000] ... [-]).</summary>
    public static string Plain(string text)
    {
        return System.Text.RegularExpressions.Regex.Replace(text ?? "", @"\[([0-9a-fA-F]{6}([0-9a-fA-F]{2})?|-)\]", "");
    }

    int Measure(string text)
    {
        int widest = 0;
        foreach (string line in Plain(text).Split('\n'))
        {
            float w = 0;
            foreach (char c in line) w += c >= 0x2E80 ? mFontSize : mFontSize * 0.5f;
            widest = Mathf.Max(widest, (int)w);
        }
        return widest;
    }

    /// <summary>Fits the text into the label's width and the given height; false when some had to be cut.</summary>
    public bool Wrap(string text, out string final, int height)
    {
        int lines = Mathf.Max(1, height / mFontSize);
        List<string> output = new List<string>();
        string line = "";
        foreach (char c in text)
        {
            if (c == '\n' || Measure(line + c) > width)
            {
                output.Add(line);
                line = c == '\n' ? "" : c.ToString();
            }
            else line += c;
        }
        output.Add(line);
        bool fits = output.Count <= lines;
        final = string.Join("\n", fits ? output : output.GetRange(0, lines));
        return fits;
    }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public void MakePixelPerfect() { }
}

public class UIPanel : MonoBehaviour
{
    [SerializeField] int mDepth;
    public int depth { get { return mDepth; } set { mDepth = value; } }
}

public class UIRoot : MonoBehaviour
{
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
}

public class UIProgressBar : UIWidget
{
    [SerializeField] float mValue = 1f;
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

/// <summary>Lays its active children out in a row, cellWidth apart.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow { get; set; }

    public void Reposition()
    {
        repositionNow = false;
        int i = 0;
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(cellWidth * i++, 0f, child.localPosition.z);
    }

    void LateUpdate() { if (repositionNow) Reposition(); }
}

public class UIAtlas : MonoBehaviour { }
