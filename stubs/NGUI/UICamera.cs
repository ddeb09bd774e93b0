// Stand-in for NGUI's UICamera: reads the touch each frame and sends the touch messages (OnPress,
// OnDrag, OnClick, OnDrop) to the object under the finger.
using System.Linq;
using UnityEngine;

/// <summary>
/// The object under a touch is the active one whose enabled box collider holds it; the highest
/// panel depth, then widget depth, wins.
/// </summary>
public class UICamera : MonoBehaviour
{
    /// <summary>
    /// A finger that travelled further than this many pixels drags rather than clicks.
    /// </summary>
    private const float ClickThreshold = 20f;

    public static Vector2 lastTouchPosition;
    public static Camera mainCamera;
    public static Camera currentCamera;

    private GameObject _pressed;
    private float _travel;

    private void Awake()
    {
        mainCamera = GetComponent<Camera>();
        currentCamera = mainCamera;
    }

    private void Update()
    {
        if (Input.touchCount == 0)
        {
            return;
        }
        Touch touch = Input.GetTouch(0);
        lastTouchPosition = touch.position;
        currentCamera = mainCamera;
        switch (touch.phase)
        {
            case TouchPhase.Began:
                _travel = 0f;
                _pressed = Raycast(touch.position);
                Notify(_pressed, "OnPress", true);
                break;
            case TouchPhase.Moved:
                _travel += touch.deltaPosition.magnitude;
                Notify(_pressed, "OnDrag", touch.deltaPosition);
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                GameObject pressed = _pressed;
                GameObject hovered = Raycast(touch.position);
                _pressed = null;
                Notify(pressed, "OnPress", false);
                if (_travel < ClickThreshold)
                {
                    Notify(pressed, "OnClick", null);
                }
                else if (hovered != null && pressed != null)
                {
                    Notify(hovered, "OnDrop", pressed);
                }
                break;
        }
    }

    private static void Notify(GameObject target, string message, object value)
    {
        if (target != null)
        {
            target.SendMessage(message, value);
        }
    }

    /// <summary>
    /// The topmost active object whose enabled box collider holds the screen point.
    /// </summary>
    public static GameObject Raycast(Vector2 screenPosition)
    {
        Vector3 world = mainCamera.ScreenToWorldPoint(screenPosition);
        return Engine.Objects
            .Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<BoxCollider>())
            .Where(box => box != null && box.enabled && Holds(box.bounds, world))
            .Select((box, order) => new { box.gameObject, order })
            .OrderByDescending(hit => PanelDepth(hit.gameObject))
            .ThenByDescending(hit => WidgetDepth(hit.gameObject))
            .ThenByDescending(hit => hit.order)
            .Select(hit => hit.gameObject)
            .FirstOrDefault();
    }

    private static bool Holds(Bounds bounds, Vector3 point)
    {
        return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
    }

    private static int PanelDepth(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            var panel = t.GetComponent<UIPanel>();
            if (panel != null)
            {
                return panel.depth;
            }
        }
        return 0;
    }

    private static int WidgetDepth(GameObject go)
    {
        var widget = go.GetComponent<UIWidget>();
        return widget == null ? 0 : widget.depth;
    }
}
