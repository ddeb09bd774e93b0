// Stand-in for the Unity engine (Collider, BoxCollider, Camera, Animator).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    /// <summary>
    /// A box in the object's local space; bounds are in world units.
    /// </summary>
    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 _size;
        [SerializeField]
        private Vector3 _center;

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 half = _size * 0.5f;
                var result = new Bounds(transform.TransformPoint(_center), Vector3.zero);
                for (int i = 0; i < 4; i++)
                {
                    var corner = new Vector3(_center.x + (i % 2 == 0 ? -half.x : half.x), _center.y + (i < 2 ? -half.y : half.y), _center.z);
                    result.Encapsulate(transform.TransformPoint(corner));
                }
                return result;
            }
        }
    }

    /// <summary>
    /// The UI camera: world units are screen pixels with the origin at the screen centre.
    /// </summary>
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x + Screen.width / 2f, position.y + Screen.height / 2f, position.z);
        }
    }

    /// <summary>
    /// Plays one clip: when enabled, after ClipLength seconds of game time it sends EventName to its
    /// object, as the clip's animation event would. ClipLength and EventName are stand-in only.
    /// </summary>
    public class Animator : Behaviour
    {
        public float ClipLength = 1f;
        public string EventName;
        private float _elapsed;
        private bool _eventSent;

        private void OnEnable()
        {
            _elapsed = 0f;
            _eventSent = false;
        }

        private void Update()
        {
            _elapsed += Time.deltaTime;
            if (!_eventSent && _elapsed >= ClipLength && EventName != null)
            {
                _eventSent = true;
                gameObject.SendMessage(EventName);
            }
        }
    }
}
