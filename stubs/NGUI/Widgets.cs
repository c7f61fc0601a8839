// Stand-in for NGUI 3.5's widgets and panels (UIWidget, UILabel, UISprite, UIPanel, UIProgressBar, UISlider), written from the game's calls; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = Color.white;

    // Counts the changes since the object was made; a drawing NGUI would rebuild the widget after each.
    [System.NonSerialized] public int changeCount;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor == value) return;
            mColor = value;
            MarkAsChanged();
        }
    }

    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            color = c;
        }
    }

    public virtual void MarkAsChanged()
    {
        changeCount++;
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = string.Empty;
            if (mText == value) return;
            mText = value;
            MarkAsChanged();
        }
    }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName == value) return;
            mSpriteName = value;
            MarkAsChanged();
        }
    }
}

public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;
    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar
{
}
