/*
 * Drives one game run from text commands. Start prepares the root folder and the engine loop,
 * registers the scenes and loads scene 0. Execute splits a line into words and sends it to an
 * action that acts through the VR hands, objects or UI handlers. The action then steps a few fixed
 * frames so the game can react. Frames is the only path that advances time, and it stops once
 * Ended is set, either by the quit command or when the engine asks to quit. Find turns names into
 * objects for most commands, and Look prints what is in the scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using NewtonVR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    // One run of the game: Unity's part (scenes, frames) and the VR player's typed actions.
    public class Session
    {
        /// <summary>
        /// Every step advances 1/30 s. For example, Wait(1) becomes 30 frames.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        readonly TextWriter output;
        public string Root { get; }
        /// <summary>
        /// Once set, it stays true, and Frames and Shake stop stepping.
        /// </summary>
        public bool Ended { get; private set; }

        public Session(string root, TextWriter output)
        {
            Root = root;
            this.output = output;
        }

        public void Start()
        {
            // The root folder must exist before EngineLoop.Reset is given it. Scenes are
            // registered before scene 0 is loaded.
            Directory.CreateDirectory(Root);
            EngineLoop.LogSink = s => output.WriteLine(s);
            EngineLoop.Reset(Root);
            Scenes.RegisterAll();
            SceneManager.LoadScene(0);
            Frames(1);
        }

        public void Frames(int n)
        {
            // QuitRequested is checked after each step, so the frame that asks to quit is the last
            // one run.
            for (int i = 0; i < n && !Ended; i++)
            {
                EngineLoop.Step(FrameTime);
                if (EngineLoop.QuitRequested) { Ended = true; output.WriteLine("[quit] the game has ended"); }
            }
        }

        /// <summary>
        /// Seconds are rounded to whole frames, with at least one: 0.01 s gives round(0.3) = 0,
        /// which is raised to 1.
        /// </summary>
        public void Wait(float seconds) => Frames(Math.Max(1, (int)Math.Round(seconds / FrameTime)));

        public void Execute(string line)
        {
            // Empty entries are removed, so repeated spaces don't create empty words. Lines that
            // are blank or start with # do nothing.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            try
            {
                // Only the command word ignores case. A missing argument throws
                // IndexOutOfRangeException on words[n], and a bad number throws FormatException;
                // both are printed as "error:" lines.
                switch (words[0].ToLowerInvariant())
                {
                    // The remaining words are joined back with spaces, so a name that contains
                    // spaces still works.
                    case "look": Look(words.Length > 1 ? string.Join(" ", words.Skip(1)) : null); break;
                    case "wait": Wait(Float(words[1])); break;
                    case "grab": Grab(words[1], HandArg(words, 2)); break;
                    case "drop": Hand(HandArg(words, 1)).Release(); Frames(1); break;
                    // For example, "press trigger left" holds Trigger on the left hand and steps 2
                    // frames.
                    case "press": Hand(HandArg(words, 2)).SetButton(Button(words[1]), true); Frames(2); break;
                    case "release": Hand(HandArg(words, 2)).SetButton(Button(words[1]), false); Frames(2); break;
                    case "move": Move(words); break;
                    case "shake": Shake(words[1], Float(words[2])); break;
                    case "turn": Turn(words); break;
                    // Only the exact word "left" swipes leftward; any other word swipes right.
                    case "swipe": Swipe(words[1] == "left" ? -1f : 1f, HandArg(words, 2)); break;
                    case "click": Click(string.Join(" ", words.Skip(1))); break;
                    case "point": Point(words[1], HandArg(words, 2)); break;
                    // Any word other than "off" counts as mounting. The time scale is printed
                    // after one frame has run.
                    case "headset": if (words[1] == "off") OVRManager.SimulateUnmount(); else OVRManager.SimulateMount(); Frames(1); output.WriteLine("time scale " + Time.timeScale); break;
                    case "quit": Ended = true; output.WriteLine("[quit] bye"); break;
                    default: output.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                output.WriteLine("error: " + e.Message);
            }
            catch (Exception e) { Debug.LogException(e); }   // as Unity logs what a callback throws and plays on
        }

        static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>
        /// When the hand word is absent, the right hand is used.
        /// </summary>
        static string HandArg(string[] words, int i) => words.Length > i ? words[i] : "right";

        static NVRButtons Button(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "trigger": return NVRButtons.Trigger;
                case "grip": return NVRButtons.Grip;
                // Both "secondary" and "touchpad" map to the same touchpad button.
                case "secondary": case "touchpad": return NVRButtons.Touchpad;
                case "menu": return NVRButtons.ApplicationMenu;
                default: throw new ArgumentException("unknown button " + name);
            }
        }

        NVRHand Hand(string name)
        {
            var player = NVRPlayer.Instance;
            if (player == null) throw new ArgumentException("no VR player in this scene");
            // Any name that starts with l or L is the left hand; every other name is the right
            // hand.
            return name.StartsWith("l", StringComparison.OrdinalIgnoreCase) ? player.LeftHand : player.RightHand;
        }

        // Objects are named by their name, or by a path "parent/child"; active ones first (folded ones last); "name#2" is the second of that name.
        public GameObject Find(string spec)
        {
            // The exact words "left" and "right" resolve to the hand objects themselves.
            if (spec == "left" || spec == "right") return Hand(spec).gameObject;
            int hash = spec.LastIndexOf('#'), nth = 1;
            // The suffix is taken only if # is not the first character and the rest parses as an
            // int: "Key#2" gives "Key" with nth 2. A failed TryParse sets nth to 0, so the else
            // branch restores 1.
            if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out nth)) spec = spec.Substring(0, hash);
            else nth = 1;
            // All objects in depth-first tree order, inactive ones included.
            var all = EngineLoop.RootObjects().SelectMany(Tree).ToList();
            var parts = spec.Split('/');
            // The last path part matches the object's name, ignoring case. The earlier parts must
            // match its parent, grandparent and so on. "Shelf/Items" matches an Items whose parent
            // is Shelf, and the path need not reach the root.
            Func<GameObject, bool> match = go => string.Equals(go.name, parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)
                && PathMatches(go.transform.parent, parts, parts.Length - 2);
            // OrderBy is stable and sorts false before true, so objects with zero x scale move to
            // the end while tree order is kept otherwise. If there is no nth active match, nth is
            // counted again over all matches, inactive ones included.
            var found = all.Where(g => g.activeInHierarchy).Where(match).OrderBy(g => g.transform.lossyScale.x == 0).Skip(nth - 1).FirstOrDefault() ?? all.Where(match).Skip(nth - 1).FirstOrDefault();
            if (found == null) throw new ArgumentException("no object named " + spec);
            return found;
        }

        static bool PathMatches(Transform t, string[] parts, int i)
        {
            // With i below 0, every part has been matched. A null parent before that means the
            // path is too long.
            if (i < 0) return true;
            return t != null && string.Equals(t.name, parts[i], StringComparison.OrdinalIgnoreCase) && PathMatches(t.parent, parts, i - 1);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            // Pre-order: each object comes before its children.
            yield return go;
            foreach (Transform c in go.transform)
                foreach (var g in Tree(c.gameObject)) yield return g;
        }

        void Grab(string name, string hand)
        {
            var go = Find(name);
            // The lookup also searches parents, so naming a child part of an item grabs the whole
            // interactable.
            var item = go.GetComponentInParent<NVRInteractable>();
            if (item == null) { output.WriteLine(go.name + " cannot be held"); return; }
            var h = Hand(hand);
            // The hand is moved onto the item and a frame is stepped before Grab, then another
            // frame after it.
            h.transform.position = item.transform.position;
            Frames(1);
            h.Grab(item);
            Frames(1);
        }

        void Move(string[] words)
        {
            var go = Find(words[1]);
            // With five or more words, words 2 to 4 are coordinates and anything after them is
            // ignored. Otherwise the rest of the line names an object, and that object's position
            // is the target: "move Key Door".
            Vector3 target = words.Length >= 5
                ? new Vector3(Float(words[2]), Float(words[3]), Float(words[4]))
                : Find(string.Join(" ", words.Skip(2))).transform.position;
            var item = go.GetComponentInParent<NVRInteractable>();
            // For a held item, the hand moves by the offset, so the item reaches the target while
            // its grip offset is kept. Example: item at (1,1,1), target (1,2,1); the hand moves up
            // by 1.
            if (item != null && item.IsAttached)
            {
                var hand = item.AttachedHand.transform;
                hand.position += target - item.transform.position;
            }
            else go.transform.position = target;
            Frames(2);
        }

        void Shake(string name, float seconds)
        {
            var go = Find(name);
            var item = go.GetComponentInParent<NVRInteractable>();
            // As in Move, a held item is shaken through its hand.
            Transform moved = item != null && item.IsAttached ? item.AttachedHand.transform : go.transform;
            Vector3 start = moved.position;
            // "shake Jar 1" runs 30 frames.
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !Ended; i++)
            {
                // A sine wave along x, 0.15 in amplitude, at 4 cycles per second: 30 frames of
                // 1/30 s cover 4 full cycles. The object is put back at start afterwards.
                moved.position = start + Vector3.right * (0.15f * (float)Math.Sin(i * FrameTime * Math.PI * 2 * 4));
                Frames(1);
            }
            moved.position = start;
            Frames(1);
        }

        // Turns an object, or the hand that holds it, to the Euler angles given (degrees).
        void Turn(string[] words)
        {
            var go = Find(words[1]);
            var item = go.GetComponentInParent<NVRInteractable>();
            var t = item != null && item.IsAttached ? item.AttachedHand.transform : go.transform;
            // The angles are set as an absolute world rotation, not added to the current one.
            t.rotation = Quaternion.Euler(Float(words[2]), Float(words[3]), Float(words[4]));
            Frames(2);
        }

        // A thumb stroke across the touchpad (x from one edge to the other), then the thumb is lifted.
        void Swipe(float direction, string hand)
        {
            var h = Hand(hand);
            // Seven frames with x = direction * (i * 0.32 - 1). For direction 1, x goes from -1 to
            // 0.92; for left, it goes from 1 to -0.92. The axis is then zeroed as the lift.
            for (int i = 0; i <= 6; i++) { h.SetAxis(NVRButtons.Touchpad, new Vector2(direction * (i * 0.32f - 1f), 0f)); Frames(1); }
            h.SetAxis(NVRButtons.Touchpad, Vector2.zero);
            Frames(2);
        }

        void Click(string name)
        {
            var go = Find(name);
            var button = go.GetComponent<UnityEngine.UI.Button>();
            if (button != null)
            {
                // This check also needs the object to be active in the hierarchy.
                if (button.interactable && go.activeInHierarchy && go.transform.lossyScale.x != 0) button.onClick.Invoke();   // a folded panel is out of reach
                else output.WriteLine(go.name + " is not clickable now");
            }
            else
            {
                // Only objects without a Button reach here; a Button that can't be clicked does
                // not fall back to an EventTrigger.
                var trigger = go.GetComponent<EventTrigger>();
                if (trigger == null) { output.WriteLine(go.name + " has nothing to click"); return; }
                trigger.OnPointerClick(new PointerEventData(EventSystem.current));
            }
            // These frames run after an invoke or the "not clickable" message. When there is
            // nothing to click, the method returns before them.
            Frames(2);
        }

        // Points a hand's laser at a UI object (pointer enter; the object it pointed at before gets pointer exit).
        readonly Dictionary<string, GameObject> pointed = new Dictionary<string, GameObject>();
        /// <summary>
        /// The hand string is the key, so one entry is stored per hand word. Left hands get
        /// pointerId 1, others 0.
        /// </summary>
        void Point(string name, string hand)
        {
            var go = Find(name);
            if (!go.activeInHierarchy) { output.WriteLine(go.name + " cannot be pointed at now"); return; }
            var data = new PointerEventData(EventSystem.current) { pointerId = hand.StartsWith("l") ? 1 : 0 };
            // An object that has since been destroyed compares equal to null in Unity, so it gets
            // no exit event.
            if (pointed.TryGetValue(hand, out var old) && old != null)
                foreach (var h in old.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
            pointed[hand] = go;
            foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
            Frames(1);
        }

        /// <summary>
        /// With no name, it prints the active scene and its active roots two levels deep. With a
        /// name, it prints that object in detail four levels deep.
        /// </summary>
        public void Look(string name)
        {
            var sb = new StringBuilder();
            if (name == null)
            {
                sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
                foreach (var go in EngineLoop.RootObjects().Where(g => g.activeInHierarchy))
                    Describe(go, sb, "  ", 2);
            }
            else Describe(Find(name), sb, "", 4, true);
            output.Write(sb.ToString());
        }

        /// <summary>
        /// depth counts the levels still to print; only active children are visited. At depth 0,
        /// the non-empty TMP texts of all deeper active objects are listed flat, by name.
        /// </summary>
        static void Describe(GameObject go, StringBuilder sb, string indent, int depth, bool detail = false)
        {
            sb.Append(indent).Append(go.name);
            if (!go.activeInHierarchy) sb.Append(" (inactive)");
            if (detail)
            {
                var p = go.transform.position;
                sb.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.##} {1:0.##} {2:0.##})", p.x, p.y, p.z));
                sb.Append(" [").Append(string.Join(", ", go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name))).Append("]");
                var anim = go.GetComponent<Animator>();
                if (anim != null && anim.LastTrigger != null) sb.Append(" animation: ").Append(anim.LastTrigger);
                var slider = go.GetComponent<UnityEngine.UI.Slider>();
                if (slider != null) sb.Append(string.Format(CultureInfo.InvariantCulture, " value: {0:0.##}", slider.value));
                var image = go.GetComponent<UnityEngine.UI.Image>();
                if (image != null) sb.Append(string.Format(CultureInfo.InvariantCulture, " fill: {0:0.##}", image.fillAmount)).Append(image.enabled ? "" : " (hidden)");
                var renderer = go.GetComponent<Renderer>();
                if (renderer != null && renderer.sharedMaterials.Length > 0) sb.Append(" material: ").Append(string.Join(", ", renderer.sharedMaterials.Select(m => m == null ? "none" : m.name)));
                // Only the x scale is printed, and only when the local scale is not exactly one.
                if (go.transform.localScale != Vector3.one) sb.Append(string.Format(CultureInfo.InvariantCulture, " scale: {0:0.##}", go.transform.localScale.x));
            }
            string text = OwnText(go);
            // Line breaks become " / " and carriage returns are removed, so each entry stays on
            // one line.
            if (text != null) sb.Append(": \"").Append(text.Replace("\n", " / ").Replace("\r", "")).Append('"');
            var icon = go.GetComponent<UnityEngine.UI.Image>();
            if (icon != null && icon.sprite != null) sb.Append(" <").Append(icon.sprite.name).Append('>');
            sb.AppendLine();
            if (depth <= 0)
            {
                foreach (var t in go.GetComponentsInChildren<TMPro.TMP_Text>().Where(t => t.gameObject != go && !string.IsNullOrEmpty(t.text)))
                    sb.Append(indent).Append("  ").Append(t.gameObject.name).Append(": \"").Append(t.text.Replace("\n", " / ").Replace("\r", "")).AppendLine("\"");
                return;
            }
            foreach (Transform c in go.transform)
                if (c.gameObject.activeInHierarchy) Describe(c.gameObject, sb, indent + "  ", depth - 1);
        }

        /// <summary>
        /// A TMP text comes before a legacy UI Text. An empty text counts as none, so the lookup
        /// falls through.
        /// </summary>
        static string OwnText(GameObject go)
        {
            var tmp = go.GetComponent<TMPro.TMP_Text>();
            if (tmp != null && !string.IsNullOrEmpty(tmp.text)) return tmp.text;
            var ui = go.GetComponent<UnityEngine.UI.Text>();
            if (ui != null && !string.IsNullOrEmpty(ui.text)) return ui.text;
            return null;
        }
    }
}
