// The stand-in's own view of the screen (not a Unity name): objects by their hierarchy path, and the lines that
// describe what the screen shows (Host.Click, Host.Drag, Host.Type, Host.ScreenText).
//
// A path names each object from its root, "/" between them: "(Clone)" left out, and a name that siblings share
// numbered from the second on, "Field[2]". A PATH a player types matches the end of a path.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine.UI
{
    internal static class ScreenText
    {
        // The active live objects with their paths, in hierarchy order.
        static IEnumerable<(GameObject go, string path)> Objects()
        {
            foreach (var root in Transform.roots.ToArray())
            {
                if (root.go.live && root.go.activeInHierarchy)
                {
                    foreach (var item in Walk(root, Name(root)))
                    {
                        yield return item;
                    }
                }
            }
        }

        static IEnumerable<(GameObject, string)> Walk(Transform t, string path)
        {
            yield return (t.go, path);
            var seen = new Dictionary<string, int>();
            foreach (var child in t.children.ToArray())
            {
                var name = Name(child);
                seen[name] = seen.TryGetValue(name, out var n) ? n + 1 : 1;
                if (child.go.activeInHierarchy)
                {
                    foreach (var item in Walk(child, path + "/" + (seen[name] > 1 ? name + "[" + seen[name] + "]" : name)))
                    {
                        yield return item;
                    }
                }
            }
        }

        static string Name(Transform t)
        {
            return t.go.name.Replace("(Clone)", "");
        }

        // The last active object (the one in front) whose path ends with the given one.
        internal static GameObject Find(string path)
        {
            var parts = path.Trim().Trim('/').Split('/');
            GameObject found = null;
            foreach (var (go, full) in Objects())
            {
                var names = full.Split('/');
                if (names.Length >= parts.Length && names.Skip(names.Length - parts.Length).SequenceEqual(parts))
                {
                    found = go;
                }
            }
            if (found == null)
            {
                System.Console.WriteLine("error: nothing on the screen at " + path);
            }
            return found;
        }

        // One line for each active object with a Text (a line break shown as \n), Button, Toggle, Slider, InputField or filled
        // Image.
        internal static string Describe()
        {
            var lines = new StringBuilder();
            foreach (var (go, path) in Objects())
            {
                var line = new StringBuilder();
                var text = go.GetComponent<Text>();
                if (text != null && text.enabled)
                {
                    line.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
                }
                var input = go.GetComponent<InputField>();
                if (input != null)
                {
                    line.Append(" [input \"" + input.text + "\"]");
                }
                var button = go.GetComponent<Button>();
                if (button != null)
                {
                    line.Append(button.interactable ? " [button]" : " [button, off]");
                }
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null)
                {
                    line.Append(toggle.isOn ? " [on]" : " [off]");
                }
                var slider = go.GetComponent<Slider>();
                if (slider != null)
                {
                    line.Append(" [slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
                }
                var image = go.GetComponent<Image>();
                if (image != null && image.enabled && image.type == Image.Type.Filled)
                {
                    line.Append(" [filled " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + "]");
                }
                if (line.Length > 0)
                {
                    lines.Append(path).Append(':').Append(line).Append('\n');
                }
            }
            return lines.ToString();
        }
    }
}
