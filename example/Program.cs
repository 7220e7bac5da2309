// The host's command loop: loads the title scene, then runs frames and feeds the mouse from the commands
// read on standard input, one a line ('#' starts a comment).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Scenes.Register();
            Host.Begin("Loading");
            string line;
            while (!Host.Quit && (line = Console.ReadLine()) != null)
            {
                int hash = line.IndexOf('#');
                string[] words = (hash < 0 ? line : line.Substring(0, hash)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0) Run(words);
            }
        }

        private static void Run(string[] w)
        {
            if (w[0] == "send")
            {
                if (w.Length < 3) { Host.Output.WriteLine("error: send needs PATH MESSAGE"); return; }
                // The path may hold spaces ("Main Camera"): it is all but the last word.
                string path = string.Join(" ", w, 1, w.Length - 2);
                GameObject go = GameObject.Find(path);
                if (go == null) Host.Output.WriteLine("error: no active object " + path);
                else go.SendMessage(w[w.Length - 1]);
                return;
            }

            float[] n = new float[w.Length - 1];
            for (int i = 1; i < w.Length; i++)
                if (!float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]))
                {
                    Host.Output.WriteLine("error: not a number: " + w[i]);
                    return;
                }

            switch (w[0] + "/" + n.Length)
            {
                case "wait/1": Host.Wait(n[0]); break;
                case "down/2": Host.MouseDown(n[0], n[1]); break;
                case "move/2": Host.MouseMove(n[0], n[1]); break;
                case "up/2": Host.MouseUp(n[0], n[1]); break;
                case "click/2": Host.MouseDown(n[0], n[1]); Host.MouseUp(n[0], n[1]); break;
                case "drag/4":
                    Host.MouseDown(n[0], n[1]);
                    for (int i = 1; i <= 10; i++) Host.MouseMove(n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10);
                    Host.MouseUp(n[2], n[3]);
                    break;
                case "scene/0":
                    foreach (GameObject o in Host.Objects) Host.Output.WriteLine(Describe(o));
                    break;
                default: Host.Output.WriteLine("error: unknown command: " + string.Join(" ", w)); break;
            }
        }

        /// <summary>Path, tag, screen position, and what a player sees of the object.</summary>
        private static string Describe(GameObject go)
        {
            Vector3 p = Host.ToScreen(go.transform.position);
            StringBuilder s = new StringBuilder();
            s.Append(Host.PathOf(go)).Append(' ').Append(go.tag)
                .Append(" (").Append((int)Math.Round(p.x)).Append(", ").Append((int)Math.Round(p.y)).Append(')');
            Vector3 scale = go.transform.localScale;
            if (scale != Vector3.one) s.Append(" scale=").Append(Math.Round(scale.x, 2).ToString(CultureInfo.InvariantCulture));
            UILabel label = go.GetComponent<UILabel>();
            if (label != null) s.Append(" text=\"").Append(label.text).Append('"');
            Text text = go.GetComponent<Text>();
            if (text != null) s.Append(" text=\"").Append(text.text).Append('"');
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            if (renderer != null && renderer.sprite != null) s.Append(" sprite=").Append(Name(renderer.sprite));
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) s.Append(" sprite=").Append(Name(image.sprite));
            SP_Box box = go.GetComponent<SP_Box>();
            if (box != null) s.Append(box.isTrash ? " bin" : " type=" + box.boxTYPE);
            return s.ToString();
        }

        /// <summary>A sprite made at run time (a downloaded icon) has no name: its size tells it.</summary>
        private static string Name(Sprite sprite)
        {
            return string.IsNullOrEmpty(sprite.name) ? "(" + sprite.rect.width + "x" + sprite.rect.height + ")" : sprite.name;
        }
    }
}
