// Stand-in for NGUI's widgets (UIWidget, UISprite, UITexture, UILabel): size, depth, colour and
// pivot of a rectangle; nothing is drawn.
using UnityEngine;

/// <summary>
/// A rectangle of the UI, placed around its transform by its pivot.
/// </summary>
public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    [SerializeField]
    private int _width = 100;
    [SerializeField]
    private int _height = 100;
    [SerializeField]
    private int _depth;
    [SerializeField]
    private Color _color = Color.white;
    [SerializeField]
    private Pivot _pivot = Pivot.Center;
    [SerializeField]
    private bool _autoResizeBoxCollider;

    public int width
    {
        get { return _width; }
        set
        {
            _width = value;
            AutoResize();
        }
    }

    public int height
    {
        get { return _height; }
        set
        {
            _height = value;
            AutoResize();
        }
    }

    public int depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Pivot pivot
    {
        get { return _pivot; }
        set
        {
            _pivot = value;
            AutoResize();
        }
    }

    public Vector2 localSize
    {
        get { return new Vector2(_width, _height); }
    }

    public bool autoResizeBoxCollider
    {
        get { return _autoResizeBoxCollider; }
        set
        {
            _autoResizeBoxCollider = value;
            AutoResize();
        }
    }

    /// <summary>
    /// The rectangle in the widget's own space: its lower-left corner and size.
    /// </summary>
    private Vector2 LocalMin
    {
        get
        {
            int column = (int)_pivot % 3;
            int row = (int)_pivot / 3;
            return new Vector2(-column * 0.5f * _width, -(2 - row) * 0.5f * _height);
        }
    }

    /// <summary>
    /// The widget's corners taken into the space of relativeParent (world space when null).
    /// </summary>
    public Bounds CalculateBounds(Transform relativeParent)
    {
        Vector2 min = LocalMin;
        Bounds bounds = new Bounds();
        for (int i = 0; i < 4; i++)
        {
            var corner = new Vector3(min.x + (i % 2) * _width, min.y + (i / 2) * _height, 0f);
            Vector3 world = transform.TransformPoint(corner);
            Vector3 point = relativeParent == null ? world : relativeParent.InverseTransformPoint(world);
            if (i == 0)
            {
                bounds = new Bounds(point, Vector3.zero);
            }
            else
            {
                bounds.Encapsulate(point);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Sizes the object's box collider to the widget.
    /// </summary>
    public void ResizeCollider()
    {
        var box = GetComponent<BoxCollider>();
        if (box == null)
        {
            return;
        }
        Vector2 min = LocalMin;
        box.center = new Vector3(min.x + _width / 2f, min.y + _height / 2f, 0f);
        box.size = new Vector3(_width, _height, 0f);
    }

    private void AutoResize()
    {
        if (_autoResizeBoxCollider && gameObject != null)
        {
            ResizeCollider();
        }
    }

    /// <summary>
    /// Anchors are not modelled: widgets keep the place the scene gave them.
    /// </summary>
    public void UpdateAnchors()
    {
    }

    /// <summary>
    /// Finds the panel the widget draws in, adding one to the widget's object when none is above.
    /// </summary>
    public UIPanel CreatePanel()
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            var panel = t.GetComponent<UIPanel>();
            if (panel != null)
            {
                return panel;
            }
        }
        return gameObject.AddComponent<UIPanel>();
    }
}

/// <summary>
/// A widget showing one sprite of an atlas.
/// </summary>
public class UISprite : UIWidget
{
    [SerializeField]
    private UIAtlas _atlas;
    [SerializeField]
    private string _spriteName;

    public UIAtlas atlas
    {
        get { return _atlas; }
        set { _atlas = value; }
    }

    public string spriteName
    {
        get { return _spriteName; }
        set { _spriteName = value; }
    }

    public UISpriteData GetAtlasSprite()
    {
        return _atlas == null ? null : _atlas.GetSprite(_spriteName);
    }
}

/// <summary>
/// A widget showing a texture.
/// </summary>
public class UITexture : UIWidget
{
    [SerializeField]
    private Texture _mainTexture;

    public Texture mainTexture
    {
        get { return _mainTexture; }
        set { _mainTexture = value; }
    }
}

/// <summary>
/// A widget showing text.
/// </summary>
public class UILabel : UIWidget
{
    [SerializeField]
    private string _text = "";

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }
}
