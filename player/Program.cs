/*
 * Drives the game from standard input, one command per line: each line is parsed into pointer,
 * button, key, pause or wait actions, and each action advances the engine by whole frames. Before
 * the loop, the scenes are registered and scene 0 is loaded, so every command runs against a live
 * scene. Execute returns an answer string; only non-empty answers are printed, and output is
 * flushed after each line. Look builds a text picture of the current frame. It lists enabled UI
 * elements, playing sounds, glowing renderers and animals, then draws a top-down character map by
 * casting a ray down onto every tile of the generated map.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Fenvatec.Farm.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Plays Unity's part: loads scene 0, then runs frames as the commands on standard input ask.
    /// </summary>
    public static class Program
    {
        static bool paused;

        public static int Main(string[] args)
        {
            // Prepends the project's stubs/System32 folder to PATH. Anything later resolved
            // through PATH is then found there before in the system folders.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Application.ProjectRoot, "stubs", "System32") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Scenes.Register();
            Engine.LoadScene(0);
            string line;
            // The loop ends either when the engine reports a quit request, which the "quit"
            // command triggers, or when input reaches end of stream.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var answer = Execute(line);
                // Commands that only act return "" and print nothing. The flush makes each answer
                // reach the reading process before the next command is read.
                if (answer != "") Console.Out.WriteLine(answer);
                Console.Out.Flush();
            }
            Engine.Quit();
            return 0;
        }

        /// <summary>
        /// Parsing uses the invariant culture, so "1.5" means one and a half under any system
        /// locale. Bad text throws FormatException, which Execute returns as the error message.
        /// </summary>
        static float Number(string text)
        {
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value)) throw new FormatException("bad number: " + text);
            return value;
        }

        static string Frames(int count)
        {
            // A count of zero or less runs no frames. The empty return lets commands end with
            // "return Frames(n)".
            for (int i = 0; i < count; i++) Engine.Frame();
            return "";
        }

        /// <summary>
        /// A click spans two frames. The first frame sees the button held; the release then takes
        /// effect on the second frame.
        /// </summary>
        static string Button(int button)
        {
            Engine.SetButton(button, true);
            Engine.Frame();
            Engine.SetButton(button, false);
            return Frames(1);
        }

        /// <summary>
        /// One command; the answer is what it prints, empty for most.
        /// </summary>
        public static string Execute(string line)
        {
            // Runs of spaces or tabs count as one separator. A blank or all-whitespace line yields
            // no words and is ignored.
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            // Reading words[1] or words[2] on a line that is too short throws
            // IndexOutOfRangeException, which becomes "missing argument". A bad number or a scene
            // without a camera surfaces as FormatException.
            try
            {
                switch (words[0])
                {
                    case "move":
                        Engine.SetPointer(Number(words[1]), Number(words[2]));
                        return Frames(1);
                    case "over":
                        // Tile coordinates are cast to int after parsing, so "over 3.7 2" targets
                        // tile 3,2. The pointer goes to the screen position of that tile's top
                        // surface.
                        var screen = TileOnScreen((int)Number(words[1]), (int)Number(words[2]));
                        Engine.SetPointer(screen.x, screen.y);
                        return Frames(1);
                    case "click": return Button(0);
                    case "rclick": return Button(1);
                    case "down":
                        Engine.SetButton(0, true);
                        return Frames(1);
                    case "up":
                        Engine.SetButton(0, false);
                        return Frames(1);
                    case "key":
                        // The name check rejects numeric text, because Enum.TryParse would
                        // otherwise accept something like "5" as a KeyCode. Matching ignores case,
                        // so "space" and "Space" are both accepted.
                        if (!Enum.GetNames(typeof(KeyCode)).Contains(words[1], StringComparer.OrdinalIgnoreCase) || !Enum.TryParse(words[1], true, out KeyCode key)) return "unknown key: " + words[1];
                        Engine.PressKey(key);
                        return Frames(1);
                    // Seconds are converted to frames and rounded. For example, if FrameTime were
                    // 0.02, "wait 1" would run 50 frames and "wait 0.01" would run 0 or 1 frame,
                    // depending on rounding.
                    case "wait": return Frames((int)Math.Round(Number(words[1]) / Engine.FrameTime));
                    case "look": return Look();
                    case "pause":
                        // Flips the stored flag and passes the new value, so repeated "pause"
                        // commands alternate between pausing and resuming.
                        Engine.Pause(paused = !paused);
                        return Frames(1);
                    case "quit":
                        Application.Quit();
                        return "";
                    default: return "unknown command: " + words[0];
                }
            }
            catch (IndexOutOfRangeException)
            {
                return "missing argument: " + line;
            }
            catch (FormatException e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Casts from height 100 straight down for 200 units, reaching y = -100, against MAP-layer
        /// colliders only. Whatever sits highest over the tile centre is hit first.
        /// </summary>
        static bool TopOf(int x, int z, out RaycastHit hit) =>
            Physics.Raycast(new Vector3(x, 100, z), Vector3.down, out hit, 200, LayerMask.GetMask("MAP"));

        static Vector3 TileOnScreen(int x, int z)
        {
            var camera = Camera.main;
            // Thrown as FormatException so Execute reports it as an answer instead of ending the
            // program.
            if (camera == null) throw new FormatException("no camera in this scene");
            // When no MAP collider lies under the tile, the point falls back to ground level y =
            // 0.
            var point = TopOf(x, z, out var hit) ? hit.point : new Vector3(x, 0, z);
            return camera.WorldToScreenPoint(point);
        }

        static string Describe(Rect r) => $"[{r.x:F0},{r.y:F0} {r.width:F0}x{r.height:F0}]";

        /// <summary>
        /// The order of the tests decides the symbol. House parts (tagged, or anything under a
        /// HouseMain) come first, then livestock, then trees, then blocks. On a block, a sprinkler
        /// wins over the crop test, and grass is kept out of the crop test so it still shows as
        /// '.'.
        /// </summary>
        static char Tile(RaycastHit hit)
        {
            var go = hit.collider.gameObject;
            if (go.CompareTag("House") || hit.collider.GetComponentInParent<HouseMain>() != null) return 'H';
            if (go.GetComponent<Livestock>() != null) return 'C';
            if (go.GetComponent<Fenvatec.Farm.Components.Tree>() != null) return 'T';
            var block = go.GetComponent<Block>();
            if (block == null) return '?';
            if (block.HasSprinkler) return 'S';
            if (block.IsCrop && block.Name != "Grass") return 'w';
            switch (block.Name)
            {
                case "Grass": return '.';
                case "Dirt": return ':';
                case "Plowed Dirt": return '=';
                case "Rock": return '^';
                case "Water": return '~';
                case "Fence": return '#';
                case "Road": return '%';
                default: return '?';
            }
        }

        /// <summary>
        /// What the screen shows: the UI, the brush's tool and the map from above.
        /// </summary>
        public static string Look()
        {
            var sb = new StringBuilder();
            // Disabled graphics are skipped. Text elements with empty text are omitted, and
            // newlines are replaced with " | " so each element stays on one output line.
            foreach (var graphic in UnityEngine.Object.FindObjectsOfType<Graphic>().Where(g => g.enabled))
            {
                var rect = Describe(((RectTransform)graphic.transform).ScreenRect);
                if (graphic is Text text)
                {
                    if (text.text != "") sb.AppendLine($"text \"{text.text.Replace("\n", " | ")}\" {rect} {text.transform.parent?.name}/{text.name}");
                }
                else if (graphic is Image image) sb.AppendLine($"image {image.name} sprite={(image.sprite == null ? "none" : image.sprite.name)} {rect}");
            }
            foreach (var slider in UnityEngine.Object.FindObjectsOfType<Slider>())
                sb.AppendLine($"slider {slider.name} value={slider.value:F2} {Describe(((RectTransform)slider.transform).ScreenRect)}");
            foreach (var video in UnityEngine.Object.FindObjectsOfType<UnityEngine.Video.VideoPlayer>())
                sb.AppendLine($"video {video.name} frame {video.frame}/{video.frameCount}{(video.isPlaying ? " playing" : "")}");
            // Only the last 10 lines of each Reporter are shown. For example, with 25 lines, 15
            // are skipped; with 4 lines, Skip(0) keeps them all.
            foreach (var lines in UnityEngine.Object.FindObjectsOfType<Reporter>().Select(r => r.Shown))
                foreach (var shown in lines.Skip(Math.Max(0, lines.Count - 10))) sb.AppendLine("log viewer: " + shown);
            if (Brush.Paint != null) sb.AppendLine("brush: " + Brush.Paint.name);
            foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.LastPlayed != null))
                sb.AppendLine($"sound: {source.LastPlayed.name} ({source.name})");
            // A renderer counts as glowing when any of its shared materials is named
            // InteractionGlow. Null material slots are ignored.
            foreach (var renderer in UnityEngine.Object.FindObjectsOfType<Renderer>().Where(r => r.sharedMaterials.Any(m => m != null && m.name == "InteractionGlow")))
                sb.AppendLine("glowing: " + renderer.name);
            // Footprints are reported only while their Projector is enabled, with position and
            // material colour.
            foreach (var footprint in UnityEngine.Object.FindObjectsOfType<HouseFootprint>().Select(f => f.GetComponent<Projector>()).Where(p => p.enabled))
                sb.AppendLine($"house footprint at {footprint.transform.position.x:F1},{footprint.transform.position.z:F1} {footprint.material.color}");
            var generator = UnityEngine.Object.FindObjectOfType<MapGenerator>();
            // The same animal list is used twice: for the screen-position lines and for placing
            // 'C' on the map grid.
            var animals = UnityEngine.Object.FindObjectsOfType<Livestock>();
            foreach (var animal in animals)
                sb.AppendLine($"{animal.name} at screen {Camera.main.WorldToScreenPoint(animal.transform.position)}");
            if (generator != null)
            {
                sb.AppendLine("map (x to the right, z up): . grass  : dirt  = plowed  w crop  S sprinkler  T tree  C cow  H house  # fence  % road  ^ rock  ~ water");
                // Rows run from the highest z down to 0, so the top of the printout is the far
                // edge, matching "z up". With Bounds.z of 40, the rows are 39 down to 0, each
                // labelled with z padded to three characters.
                for (int z = generator.Bounds.z - 1; z >= 0; z--)
                {
                    sb.Append(z.ToString().PadLeft(3)).Append(' ');
                    // An animal whose rounded x,z equals the tile overrides whatever the ray would
                    // hit. A tile with nothing under the ray prints as a space.
                    for (int x = 0; x < generator.Bounds.x; x++) sb.Append(animals.Any(a => Mathf.RoundToInt(a.transform.position.x) == x && Mathf.RoundToInt(a.transform.position.z) == z) ? 'C' : TopOf(x, z, out var hit) ? Tile(hit) : ' ');
                    sb.AppendLine();
                }
                sb.Append("    ");
                // A ruler of x mod 10 under the columns, so column 23 shows '3'.
                for (int x = 0; x < generator.Bounds.x; x++) sb.Append(x % 10);
                sb.AppendLine();
                if (Camera.main != null)
                {
                    // Screen positions of the two corner tiles let a caller map tile coordinates
                    // to pointer positions for "move".
                    Vector3 low = TileOnScreen(0, 0), high = TileOnScreen(generator.Bounds.x - 1, generator.Bounds.z - 1);
                    sb.AppendLine($"map on screen: tile 0,0 at {low.x:F0},{low.y:F0}; tile {generator.Bounds.x - 1},{generator.Bounds.z - 1} at {high.x:F0},{high.y:F0}");
                }
            }
            // TrimEnd drops the final line break, so an empty scene yields "" and prints nothing.
            return sb.ToString().TrimEnd();
        }
    }
}
