/*
 * The host's part: builds the scene, then runs the player loop on typed commands, one a line from
 * standard input or from a command file given as an argument. The prefs file is named by
 * --prefs PATH or the PLAYERPREFS_PATH environment variable; it is written when the program ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args) => Run(args, Console.In);

        /// <summary>
        /// Runs the command loop over the given reader. A command file named on the command line
        /// replaces that reader. Each line is split into words and handled by Execute. The loop
        /// ends at end of input, at a "quit" line, or once PlayerLoop reports a quit request.
        /// PlayerPrefs.Save then runs on each of these paths.
        /// </summary>
        public static int Run(string[] args, TextReader input)
        {
            // Invariant culture makes "0.5" parse the same on every machine, and it fixes the
            // decimal point in anything formatted afterwards.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            int prefsAt = Array.IndexOf(args, "--prefs");
            if (prefsAt >= 0) PlayerPrefs.path = args[prefsAt + 1];
            // The command file is the first argument that is neither "--prefs" nor the word right
            // after it. For { "--prefs", "p.txt", "cmds.txt" }, index 0 is skipped as the flag and
            // index 1 as its value, so file is "cmds.txt".
            string file = args.Where((a, i) => a != "--prefs" && (i == 0 || args[i - 1] != "--prefs")).FirstOrDefault();
            if (file != null) input = new StringReader(File.ReadAllText(file));

            // The scene is built once, before the first command, so every command acts on the same
            // objects.
            var scene = new Scene();
            string line;
            while (!PlayerLoop.QuitRequested && (line = input.ReadLine()) != null)
            {
                // Removing empty entries lets repeated spaces pass without making empty words. A
                // line with no words, or one whose first word starts with "#", is skipped.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                if (words[0] == "quit") break;
                // An unrecognised or failed command only prints a message; the loop goes on with
                // the next line.
                if (!Execute(scene, words)) Console.WriteLine("unknown command or object: " + line.Trim());
            }
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>
        /// The middle of the screen in pixels, with z 0; "tap" clicks here.
        /// </summary>
        static Vector3 Center => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        /// <summary>
        /// Runs at most n frames and stops early if a frame raises a quit request; n of zero or
        /// less runs none.
        /// </summary>
        static void Frames(int n)
        {
            for (int i = 0; i < n && !PlayerLoop.QuitRequested; i++) PlayerLoop.RunFrame();
        }

        /// <summary>
        /// The press and the release each get a frame of their own, so scripts see the button held
        /// in one frame and let go in the next, at the same point. A click costs two frames.
        /// </summary>
        static void Click(Vector3 at)
        {
            PlayerLoop.SetMouse(at, true);
            Frames(1);
            PlayerLoop.SetMouse(at, false);
            Frames(1);
        }

        /// <summary>Where the camera that shows the named object sees it on the screen.</summary>
        static Vector3? ScreenPoint(string name)
        {
            // Unknown names give null. Bounds come from a Renderer first and a Collider second; an
            // object with neither gives null. The camera is the first enabled one whose culling
            // mask holds the object's layer. For an object on layer 12, guiCamera's mask 1 << 12
            // matches, while mainCamera's mask leaves out layers 12 and 13. With no such camera
            // the result is null.
            GameObject go = GameObject.Find(name);
            if (go == null) return null;
            Bounds? bounds = go.GetComponent<Renderer>()?.bounds ?? go.GetComponent<Collider>()?.bounds;
            Camera camera = Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>()
                .FirstOrDefault(c => c.enabled && (c.cullingMask & (1 << go.layer)) != 0);
            if (bounds == null || camera == null) return null;
            return camera.WorldToScreenPoint(bounds.Value.center);
        }

        static bool Execute(Scene scene, string[] w)
        {
            float number = 0;
            // hasNumber needs at least two words, and it tests only the last word, so "drag Name
            // 40" reads 40. When a "when" guard fails, no case matches and Execute returns false.
            bool hasNumber = w.Length > 1 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            switch (w[0])
            {
                // "frames" truncates, so "frames 2.9" runs 2 frames. "wait" counts 30 frames a
                // second: "wait 1.5" runs RoundToInt(45) = 45 frames.
                case "frames" when hasNumber: Frames((int)number); return true;
                case "wait" when hasNumber: Frames(Mathf.RoundToInt(number * 30)); return true;
                case "tap": Click(Center); return true;
                // Each of these sends its input or event and then runs one frame, so scripts can
                // react before the next command.
                case "rightclick": PlayerLoop.PressRightButton(); Frames(1); return true;
                case "key" when w.Length == 2 && w[1] == "escape": PlayerLoop.PressKey(KeyCode.Escape); Frames(1); return true;
                // The tilt is only stored; it takes effect in the frames that later commands run.
                case "tilt" when hasNumber: PlayerLoop.SetTilt(number); return true;
                case "pause": PlayerLoop.SendApplicationPause(true); Frames(1); return true;
                case "resume": PlayerLoop.SendApplicationPause(false); Frames(1); return true;
                case "status": Console.WriteLine(Status(scene)); return true;
                case "click" when w.Length == 2:
                    Vector3? p = ScreenPoint(w[1]);
                    if (p != null) Click(p.Value);
                    // Returning false when the object can't be placed makes Run print the
                    // unknown-object message.
                    return p != null;
                // "drag NAME DX" presses on the object, then moves in ten steps of DX/10 along
                // screen x, one frame each, and releases at the full offset. That takes 12 frames.
                // With DX = -100 the steps are -10, -20 and so on down to -100.
                case "drag" when w.Length == 3 && hasNumber:
                    Vector3? start = ScreenPoint(w[1]);
                    if (start == null) return false;
                    PlayerLoop.SetMouse(start.Value, true);
                    Frames(1);
                    for (int i = 1; i <= 10; i++)
                    {
                        PlayerLoop.SetMouse(start.Value + new Vector3(number * i / 10, 0, 0), true);
                        Frames(1);
                    }
                    PlayerLoop.SetMouse(start.Value + new Vector3(number, 0, 0), false);
                    Frames(1);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one line of key=value pairs from the live scene. "bombs" counts HUD slots whose
        /// texture is bombSlotActiveTexture. "buildings" and "tanks" use the "Buildings" tag, and
        /// "tanks" keeps only objects named exactly "Tank". "balloonTop" is the highest balloon y
        /// and "riverOffset" the smallest river texture x offset; DefaultIfEmpty makes each of them
        /// 0 when no such object exists.
        /// </summary>
        public static string Status(Scene scene)
        {
            MainController mc = scene.mainController;
            InGameView hud = mc.inGameView;
            int bombs = hud.buttonBombSlots.Count(r => r.material.mainTexture == hud.bombSlotActiveTexture);
            GameObject[] buildings = GameObject.FindGameObjectsWithTag("Buildings");
            return string.Format(CultureInfo.InvariantCulture,
                "state={0} score={1:0} distance={2:0.0} candy={3} bombs={4} alive={5} highscore={6:0} buildings={7} liveBombs={8} coinDrops={9}",
                mc.GetState(), mc.player.GetScore(), mc.player.GetFlightDistance(), ToyBomberSettings.GetCandy(), bombs,
                mc.player.IsAlive(), mc.GetHighscore(), buildings.Length,
                Object.FindObjectsOfType(typeof(Bomb)).Length, Object.FindObjectsOfType(typeof(CoinDrop)).Length)
                + string.Format(CultureInfo.InvariantCulture,
                " balls={0} chunks={1} rockets={2} spheres={3} balloonTop={4:0.0} riverOffset={5:0.00} tanks={6}",
                GameObject.FindGameObjectsWithTag("Ball").Length,
                Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == "GroundChunk"),
                Object.FindObjectsOfType(typeof(PyroRocket)).Length, Object.FindObjectsOfType(typeof(ExplosionSphere)).Length,
                Object.FindObjectsOfType(typeof(Baloon)).Cast<Baloon>().Select(b => b.transform.position.y).DefaultIfEmpty().Max(),
                Object.FindObjectsOfType(typeof(GardenRiver)).Cast<GardenRiver>()
                    .Select(r => r.transform.Find("RiverMesh/River").GetComponent<Renderer>().material.mainTextureOffset.x).DefaultIfEmpty().Min(),
                buildings.Count(g => g.name == "Tank"));
        }
    }
}
