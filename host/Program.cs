/*
 * Drives the game without a screen, from text: Main reads optional --prefs and --screen pairs,
 * points PlayerPrefs at a file, builds and starts the scene, then passes each non-blank line of
 * standard input to Execute until input ends. Commands advance the engine with Engine.Step and
 * Engine.Run and move a single finger through Input's TouchDown, TouchMove and TouchUp. Find and
 * ScreenRect turn an object name or path into screen pixels, so tap, hold, drag and where can aim
 * at objects by name. A bad command prints an error and the loop carries on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Host.Scene;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: builds the scene, starts the game, then reads typed commands from standard input,
    /// one a line, turning them into game time and touches.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The largest finger move, in screen pixels, made in one frame by drag and move.
        /// </summary>
        private const float MoveStep = 10f;

        public static int Main(string[] args)
        {
            string prefs = "prefs.txt";
            // Arguments are read as flag-value pairs, so i steps by two and the loop stops before
            // a flag with no value after it; any other flag prints usage and exits with code 2.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--prefs")
                {
                    prefs = args[i + 1];
                }
                else if (args[i] == "--screen")
                {
                    // "1024x768" splits into "1024" and "768" for width and height; the invariant
                    // culture makes the parse the same on every machine.
                    string[] size = args[i + 1].Split('x');
                    Screen.width = int.Parse(size[0], CultureInfo.InvariantCulture);
                    Screen.height = int.Parse(size[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    Console.Error.WriteLine("usage: Host [--prefs FILE] [--screen WxH]");
                    return 2;
                }
            }
            // Set before the scene is built and started, so prefs read or saved while the game
            // runs use this file.
            PlayerPrefs.FilePath = prefs;
            var scene = GameScene.Build();
            scene.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Blank or all-space lines are skipped, which also keeps Execute from reading
                // words[0] on an empty array.
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                try
                {
                    Execute(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    // Only parse failures, missing words and argument errors become this message;
                    // any other exception still ends the program.
                    Console.WriteLine("error: bad command: " + line);
                }
            }
            // Reached only when input ends, so prefs are written once, after the last command.
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>
        /// Runs one command.
        /// </summary>
        public static void Execute(string[] words)
        {
            // Times are given in milliseconds and divided by 1000 for the engine, so "wait 250"
            // runs 0.25 s and "hold Name 1500" keeps the finger down for 1.5 s; coordinates are
            // screen pixels.
            switch (words[0])
            {
                case "wait":
                    Engine.Run(Number(words[1]) / 1000f);
                    break;
                case "tap":
                    Press(words[1], 0f);
                    break;
                case "hold":
                    Press(words[1], Number(words[2]) / 1000f);
                    break;
                case "drag":
                    Drag(words[1], Number(words[2]), Number(words[3]));
                    break;
                case "down":
                    // down and up each step one frame so the change is seen before the next
                    // command; move needs a finger already down.
                    Input.TouchDown(new Vector2(Number(words[1]), Number(words[2])));
                    Engine.Step();
                    break;
                case "move":
                    MoveTo(new Vector2(Number(words[1]), Number(words[2])));
                    break;
                case "up":
                    Input.TouchUp();
                    Engine.Step();
                    break;
                case "where":
                    Where(words[1]);
                    break;
                case "page":
                    PrintPage();
                    break;
                case "prefs":
                    foreach (var pair in PlayerPrefs.All)
                    {
                        Console.WriteLine(pair.Key + " = " + string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value));
                    }
                    break;
                default:
                    Console.WriteLine("error: unknown command: " + words[0]);
                    break;
            }
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Presses at the object's centre: one frame to register the touch, then the given seconds
        /// held (zero for tap), then release and one more frame. An unknown name only prints Find's
        /// error.
        /// </summary>
        private static void Press(string name, float seconds)
        {
            GameObject target = Find(name);
            if (target == null)
            {
                return;
            }
            Input.TouchDown(ScreenCentre(target));
            Engine.Step();
            Engine.Run(seconds);
            Input.TouchUp();
            Engine.Step();
        }

        private static void Drag(string name, float dx, float dy)
        {
            GameObject target = Find(name);
            if (target == null)
            {
                return;
            }
            Vector2 start = ScreenCentre(target);
            Input.TouchDown(start);
            Engine.Step();
            MoveTo(start + new Vector2(dx, dy));
            Input.TouchUp();
            Engine.Step();
        }

        /// <summary>
        /// Moves the finger in a straight line, at most MoveStep pixels a frame.
        /// </summary>
        private static void MoveTo(Vector2 end)
        {
            if (Input.touchCount == 0)
            {
                Console.WriteLine("error: no finger down");
                return;
            }
            Vector2 start = Input.GetTouch(0).position;
            // The step count is the distance over MoveStep, rounded up, and at least one. From
            // (100,100) to (130,140) the distance is 50, which gives 5 frames of 10 pixels. The
            // last step lands exactly on end, and a zero distance still sends one move.
            int steps = Math.Max(1, Mathf.CeilToInt(Vector2.Distance(start, end) / MoveStep));
            for (int i = 1; i <= steps; i++)
            {
                Input.TouchMove(start + (end - start) * ((float)i / steps));
                Engine.Step();
            }
        }

        /// <summary>
        /// The first active object matching a name or a path of names ("SelectLetterPage/LeftDoor",
        /// each name below the previous one at any depth); an inactive one when none is active.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            // Each later name replaces the matches with the descendants of the current ones that
            // bear it, so "A/B" finds any B at any depth under any A.
            IEnumerable<GameObject> matches = Engine.Objects.Where(o => o.name == names[0]);
            foreach (var name in names.Skip(1))
            {
                matches = matches.SelectMany(o => Descendants(o)).Where(o => o.name == name).ToList();
            }
            // Active objects win. With none active, the first match is returned anyway. Null comes
            // back only when nothing matched, after the error is printed here; callers then return
            // without printing their own.
            GameObject found = matches.FirstOrDefault(o => o.activeInHierarchy) ?? matches.FirstOrDefault();
            if (found == null)
            {
                Console.WriteLine("error: no object named " + path);
            }
            return found;
        }

        private static IEnumerable<GameObject> Descendants(GameObject go)
        {
            // Depth-first: each child comes before its own descendants, and those come before the
            // next sibling.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                yield return child;
                foreach (var below in Descendants(child))
                {
                    yield return below;
                }
            }
        }

        /// <summary>
        /// The object's screen rectangle: its collider, else its widget, else its position.
        /// </summary>
        public static Rect ScreenRect(GameObject go)
        {
            Bounds bounds;
            var box = go.GetComponent<BoxCollider>();
            var widget = go.GetComponent<UIWidget>();
            if (box != null)
            {
                bounds = box.bounds;
            }
            else if (widget != null)
            {
                bounds = widget.CalculateBounds(null);
            }
            else
            {
                bounds = new Bounds(go.transform.position, Vector3.zero);
            }
            // Bounds are shifted by half the screen, so a world origin at the screen centre maps
            // to the middle. On a 1024x768 screen, bounds min (-50,-25) and size (100,50) give
            // x=462, y=359, w=100, h=50. An object with neither a collider nor a widget gets a
            // zero-size rect at its position.
            return new Rect(bounds.min.x + Screen.width / 2f, bounds.min.y + Screen.height / 2f, bounds.size.x, bounds.size.y);
        }

        public static Vector2 ScreenCentre(GameObject go)
        {
            Rect rect = ScreenRect(go);
            // For the rect above the centre is (512,384), where tap, hold and drag put the finger.
            return new Vector2(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
        }

        private static void Where(string name)
        {
            GameObject go = Find(name);
            if (go == null)
            {
                return;
            }
            Rect rect = ScreenRect(go);
            // F0 rounds the rectangle to whole pixels. The sprite name, texture name (or none),
            // label text and widget colour are added only for the components the object has.
            string text = string.Format(CultureInfo.InvariantCulture, "{0}: x={1:F0} y={2:F0} w={3:F0} h={4:F0} active={5}",
                name, rect.X, rect.Y, rect.Width, rect.Height, go.activeInHierarchy);
            var sprite = go.GetComponent<UISprite>();
            var texture = go.GetComponent<UITexture>();
            var label = go.GetComponent<UILabel>();
            var widget = go.GetComponent<UIWidget>();
            if (sprite != null)
            {
                text += " sprite=" + sprite.spriteName;
            }
            if (texture != null)
            {
                text += " texture=" + (texture.mainTexture == null ? "none" : texture.mainTexture.name);
            }
            if (label != null)
            {
                text += " text=\"" + label.text + "\"";
            }
            if (widget != null)
            {
                text += " color=" + widget.color;
            }
            Console.WriteLine(text);
        }

        private static void PrintPage()
        {
            var navigation = ApplicationBase.NavigationController;
            // The current page is looked up by CurrentPageIndex in Pages, and history joins every
            // entry of Pages with " > ".
            Console.WriteLine("page: " + navigation.Pages[navigation.CurrentPageIndex].name);
            Console.WriteLine("history: " + string.Join(" > ", navigation.Pages.Select(p => p.name)));
        }

        /// <summary>
        /// A screen rectangle in pixels, origin bottom-left.
        /// </summary>
        public struct Rect
        {
            public float X;
            public float Y;
            public float Width;
            public float Height;

            public Rect(float x, float y, float width, float height)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }
        }
    }
}
