// The start: plays the Unity player's part. Registers the scenes and resources, loads the first scene
// (InitialSettings), runs the frame loop and reads taps and clicks, one command a line, from standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;

namespace Cosmobot.Host
{
    public static class Program
    {
        public const int FramesPerSecond = 60;

        public static int Main(string[] args)
        {
            int data = Array.IndexOf(args, "--data");
            if (data >= 0 && data + 1 < args.Length) Application.persistentDataPath = Path.GetFullPath(args[data + 1]);
            var game = new Game();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!game.Command(line, Console.Out)) return 0;
            }
            game.Command("quit", Console.Out);
            return 0;
        }
    }

    /// One launch of the game: the scenes registered and the first one loaded.
    public class Game
    {
        public Game()
        {
            Engine.Reset();
            Scenes.Register();
            Engine.LoadNow(Scenes.First);
        }

        public void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds * Program.FramesPerSecond);
            for (int i = 0; i < frames; i++) Engine.Step(1f / Program.FramesPerSecond);
        }

        public void Tap()
        {
            var centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Input.SetPointer(true, centre);
            Engine.Step(1f / Program.FramesPerSecond);
            Input.SetPointer(false, centre);
            Engine.Step(1f / Program.FramesPerSecond);
        }

        /// A touch on the active Button (or Toggle) whose GameObject has this name, as the EventSystem would pass
        /// it on: not through a CanvasGroup that blocks it, nor to one whose graphic takes no raycasts; the last
        /// one of that name, or the n-th (1 = first);
        /// false when there is none.
        public bool Click(string name, int n = 0)
        {
            var targets = Engine.LiveObjects().Where(g => g.activeInHierarchy && g.name == name)
                .Select(g => g.GetComponent<Selectable>()).Where(b => b != null && b.isActiveAndEnabled && b.interactable && Reachable(b.transform)
                    && b.GetComponent<Graphic>()?.raycastTarget != false).ToList();
            var target = n == 0 ? targets.LastOrDefault() : targets.ElementAtOrDefault(n - 1);
            if (target == null) return false;
            try
            {
                if (target is Toggle) ((Toggle)target).isOn = !((Toggle)target).isOn;
                else if (target is Button) ((Button)target).onClick.Invoke();
            }
            catch (Exception e) { Debug.LogException(e); }
            Engine.Step(1f / Program.FramesPerSecond);
            return true;
        }

        static bool Reachable(Transform t)
        {
            return Groups(t).All(g => g.interactable && g.blocksRaycasts);
        }

        static System.Collections.Generic.IEnumerable<CanvasGroup> Groups(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null) yield return group;
            }
        }

        /// The loaded scenes, the sound events playing (with their parameters) and the muted buses, then every
        /// active Text that no faded canvas group (alpha 0) hides, as its GameObject's name and its text.
        public string Screen()
        {
            var w = new StringWriter();
            w.WriteLine("scenes: " + string.Join(", ", Engine.LoadedScenes));
            w.WriteLine("audio: " + string.Join(", ", FMODUnity.RuntimeManager.Instances.Where(e => e.Playing)
                .Select(e => e.Path + string.Concat(e.Parameters.Select(p => " " + p.Key + "=" + p.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)))))
                + "; muted: " + string.Join(", ", FMODUnity.RuntimeManager.MutedBuses));
            foreach (var text in Engine.LiveObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Text>())
                .Where(t => t != null && t.enabled && Groups(t.transform).All(g => g.alpha > 0)))
                w.WriteLine(text.name + ": " + text.text);
            return w.ToString();
        }

        public void Quit() { Engine.Quit(); }

        /// Runs one command line; false once the game has quit.
        public bool Command(string line, TextWriter output)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            float seconds;
            switch (parts[0])
            {
                case "wait":
                    if (parts.Length < 2 || !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    { output.WriteLine("wait needs a number of seconds"); return true; }
                    Wait(seconds);
                    return true;
                case "tap": Tap(); return true;
                case "click":
                    var name = parts.Length < 2 ? new string[0] : parts[1].Split(' ');
                    int n = 0;
                    if (name.Length == 0 || name.Length > 2 || name.Length == 2 && (!int.TryParse(name[1], out n) || n < 1) || !Click(name[0], n))
                        output.WriteLine("no active button named " + (parts.Length < 2 ? "''" : parts[1]));
                    return true;
                case "pause": Engine.ApplicationPause(true); return true;
                case "resume": Engine.ApplicationPause(false); return true;
                case "screen": output.Write(Screen()); return true;
                case "quit": Quit(); return false;
                default: output.WriteLine("unknown command: " + line.Trim() + " (wait S, tap, click NAME [N], pause, resume, screen, quit)"); return true;
            }
        }
    }
}
