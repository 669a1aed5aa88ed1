// The command driver: wait, click, key, type, show, scene, pause, resume, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIns.Web;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Runs a loaded scene from text commands. Setup starts WebStandIn once and registers the
    /// scenes, and Load enters a scene and steps one frame. Execute parses one line and returns
    /// what it prints, or an empty string when there is nothing to print. Click, key and scene
    /// commands step the engine once afterwards, so the next command sees their effect. Show walks
    /// the active hierarchy depth-first and writes one indented line per object.
    /// </summary>
    public static class Host
    {
        public static WebStandIn Web { get; private set; }

        public static bool Quit { get { return Engine.QuitRequested; } }

        /// <summary>Starts the web stand-in, points WWW_REDIRECT at it unless the setting is given, and registers the scenes.</summary>
        public static void Setup()
        {
            // The guard makes Setup repeatable: the server starts only once, while Scenes.Register
            // below runs on every call.
            if (Web == null)
            {
                Web = new WebStandIn();
                Web.Start();
                // An existing WWW_REDIRECT is left as it is. Otherwise the https and http iTunes
                // hosts are both mapped to Web.Url, each entry written host=target and the entries
                // joined by ';'.
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_REDIRECT"))) Environment.SetEnvironmentVariable("WWW_REDIRECT", "https://itunes.apple.com=" + Web.Url + ";http://itunes.apple.com=" + Web.Url);
            }
            Scenes.Register();
        }

        /// <summary>Loads a scene and runs its first frame.</summary>
        public static void Load(string scene)
        {
            Engine.LoadScene(scene);
            Engine.Step();
        }

        public static void Shutdown() { PlayerPrefs.Save(); }

        /// <summary>Runs one command and returns what it prints.</summary>
        public static string Execute(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' do nothing, so command scripts can carry
            // comments.
            if (line.Length == 0 || line.StartsWith("#")) return "";
            var space = line.IndexOf(' ');
            // Only the first space separates the command, and everything after it, trimmed, is one
            // argument. For example, 'click Canvas/Quiz/Back' gives command 'click' and rest
            // 'Canvas/Quiz/Back'.
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "wait":
                    // The invariant culture makes 'wait 1.5' read as one and a half seconds,
                    // whatever the machine's locale.
                    Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    return "";
                case "click":
                    // When Click reports failure, no frame is stepped and this message is
                    // returned.
                    if (!EventSystem.Click(GameObject.Find(rest))) return "not clickable: " + rest + "\n";
                    Engine.Step();
                    return "";
                case "key":
                    // Keys are joined by '+' and matched to KeyCode names ignoring case, so 'key
                    // leftshift+a' holds LeftShift and A. Select is lazy, so the names are parsed
                    // only as Hold enumerates them.
                    Input.Hold(rest.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k.Trim(), true)));
                    Engine.Step();
                    return "";
                case "type":
                    return Type(rest);
                case "show":
                    return Show(rest);
                case "scene":
                    Load(rest);
                    return "";
                case "pause":
                    Engine.Broadcast("OnApplicationPause", true);
                    return "";
                case "resume":
                    Engine.Broadcast("OnApplicationPause", false);
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return "unknown command: " + command + "\n";
            }
        }

        static string Type(string rest)
        {
            // The path ends at the first space where it names an object, so names may hold spaces.
            var space = rest.IndexOf(' ');
            while (space >= 0 && GameObject.Find(rest.Substring(0, space)) == null) space = rest.IndexOf(' ', space + 1);
            // If no prefix names an object, space is -1, the whole argument is the path and the
            // text is empty. For example, 'Form/User name Ann Lee', where only 'Form/User name'
            // exists, stops at the second space and types 'Ann Lee'.
            var path = space < 0 ? rest : rest.Substring(0, space);
            var text = space < 0 ? "" : rest.Substring(space + 1);
            var go = GameObject.Find(path);
            var field = go == null ? null : go.GetComponent<InputField>();
            if (field == null || !field.IsInteractable()) return "not typable: " + path + "\n";
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(go);
            field.text = text;
            return "";
        }

        /// <summary>The screen as text: each active object under PATH, indented, with what it shows.</summary>
        public static string Show(string path)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                foreach (var go in Engine.AllObjects().Where(o => o.transform.parent == null && o.activeInHierarchy)) Show(go.transform, 0, sb);
            }
            else
            {
                var root = GameObject.Find(path);
                if (root == null) return "not shown: " + path + "\n";
                Show(root.transform, 0, sb);
            }
            return sb.ToString();
        }

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            var go = t.gameObject;
            // An inactive object hides its whole subtree, because the recursion stops here.
            if (!go.activeInHierarchy) return;
            // Indentation is two spaces per depth level: a root prints as 'Canvas', its child as '
            // Title' and that child's child as '    Logo'.
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            foreach (var part in Describe(go)) sb.Append(' ').Append(part);
            sb.Append('\n');
            foreach (Transform child in t) Show(child, depth + 1, sb);
        }

        static IEnumerable<string> Describe(GameObject go)
        {
            var text = go.GetComponent<Text>();
            // Newlines are escaped as \n so that a multi-line label stays on one output line.
            if (text != null && !string.IsNullOrEmpty(text.text)) yield return "\"" + text.text.Replace("\n", "\\n") + "\"";
            var input = go.GetComponent<InputField>();
            // An input field prints its text even when it is empty, plus ' selected' when it is
            // the current selection. Its Text child, if it has text, prints on its own line.
            if (input != null) yield return "input:\"" + input.text + "\"" + (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go ? " selected" : "");
            var button = go.GetComponent<Button>();
            if (button != null) yield return button.interactable ? "button" : "button(off)";
            var animation = go.GetComponent<UnityEngine.Animation>();
            if (animation != null && animation.PlayingName != null) yield return "anim:" + animation.PlayingName;
            foreach (var source in go.GetComponents<AudioSource>())
                if (source.Sounding != null) yield return "sound:" + source.Sounding;
            var spine = go.GetComponent<Spine.Unity.SkeletonGraphic>();
            if (spine != null && spine.CurrentAnimationName != null) yield return "spine:" + spine.CurrentAnimationName;
        }
    }
}
