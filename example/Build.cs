// Small helpers for the scene builders: objects, texts, buttons, input fields, clips.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Build
    {
        /// <summary>A new object under the parent (or at the root), active unless said otherwise.</summary>
        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static Text Text(string name, GameObject parent, string text = "", bool active = true)
        {
            var t = Add<Text>(name, parent, active);
            t.text = text;
            return t;
        }

        /// <summary>A button with an Image and a child Text label.</summary>
        public static Button Button(string name, GameObject parent, string label = null, bool active = true)
        {
            var go = Obj(name, parent, active);
            go.AddComponent<Image>();
            var b = go.AddComponent<Button>();
            if (label != null) Text("Text", go, label);
            return b;
        }

        public static InputField Input(string name, GameObject parent, bool active = true)
        {
            var go = Obj(name, parent, active);
            go.AddComponent<Image>();
            var field = go.AddComponent<InputField>();
            field.textComponent = Text("Text", go);
            return field;
        }

        public static AnimationClip Clip(string name, float length = 0.5f) { return new AnimationClip(name, length); }

        public static AudioClip Sound(string name, float length = 1f) { return AudioClip.Create(name, (int)(length * 44100), 1, 44100, false); }

        /// <summary>An Animation with the named clips, the first one its default clip.</summary>
        public static Animation Animation(GameObject go, params string[] clips)
        {
            var a = go.AddComponent<Animation>();
            foreach (var c in clips) a.AddClip(Clip(c), c);
            return a;
        }
    }
}
