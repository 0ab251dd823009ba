// The example host, playing Unity's part: it runs the frames, turns command lines into mouse,
// keyboard and UI input, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Each command line changes the input state and then usually advances one frame. "show" only
    /// prints the current state.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Frames advance 1/30 s at a time, so "wait 1" runs Round(1 / (1/30)) = 30 frames.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        /// <summary>
        /// This reads EnemyShip's private _Hitpoints. ShowScreen casts the result to float, so the
        /// field must be a float, or the show command reports an exception.
        /// </summary>
        private static readonly FieldInfo _ShipHitpoints = typeof(EnemyShip).GetField("_Hitpoints", BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly TextWriter _Output;

        public Player(TextWriter output)
        {
            _Output = output;
        }

        /// <summary>
        /// Registers the scenes, loads "MainMenu" and runs the frame that builds it and its first frame.
        /// </summary>
        public void Start()
        {
            Scenes.Register();
            Application.LoadLevel("MainMenu");
            Application.RunFrame(0);
            Application.RunFrame(FrameTime);
        }

        public void Run(string line)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of it.
            // A blank line gives no words and prints nothing.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length > 0 && !Command(words))
                    _Output.WriteLine("unknown command: " + line.Trim());
            }
            catch (Exception e)
            {
                // A throwing command is printed with its exception type and message, and the input
                // loop continues.
                _Output.WriteLine(line.Trim() + ": " + e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>
        /// Runs one command; false when it is unknown or malformed.
        /// </summary>
        private bool Command(string[] words)
        {
            int n = words.Length;
            float x = 0, z = 0;
            // The last word, when numeric, lands in z. For "mouse 3 -2", z = -2 and x is parsed
            // from words[1].
            bool number = n > 1 && Number(words[n - 1], out z);
            GameObject target;
            switch (words[0])
            {
                case "wait":
                    if (n != 2 || !number)
                        return false;
                    // The frame count is rounded: "wait 0.5" runs 15 frames, "wait 0.01" runs
                    // none, and a negative time runs none.
                    for (int i = (int)Math.Round(z / FrameTime); i > 0; i--)
                        Application.RunFrame(FrameTime);
                    return true;
                case "mouse":
                    if (n != 3 || !number || !Number(words[1], out x))
                        return false;
                    if (Camera.main)
                        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
                    else
                        _Output.WriteLine("no main camera");
                    // Like "wait" and "show", this returns before the shared frame at the end, so
                    // moving the mouse alone advances no time.
                    return true;
                case "click":
                    Input.PressMouseButton(0);
                    break;
                case "scroll":
                    if (n != 2 || !number)
                        return false;
                    Input.mouseScrollDelta = new Vector2(0, z);
                    break;
                case "key":
                    KeyCode key;
                    if (n != 2 || !Enum.TryParse(words[1], true, out key))
                        return false;
                    Input.PressKey(key);
                    break;
                case "send":
                    // The object's name may hold spaces; a number at the end is the argument.
                    if (n < 3)
                        return false;
                    // A trailing number is the argument only when there are at least four words.
                    // "send Wave 1 Foo 2" calls Foo(2) on "Wave 1", while "send X 5" sends a
                    // message named "5".
                    number = number && n > 3;
                    target = Find(Join(words, 1, number ? n - 2 : n - 1));
                    string method = words[number ? n - 2 : n - 1];
                    if (target && number)
                        target.SendMessage(method, z);
                    else if (target)
                        target.SendMessage(method);
                    break;
                case "slider":
                    if (n < 3 || !number)
                        return false;
                    // The object name is every word between "slider" and the final number.
                    target = Find(Join(words, 1, n - 1));
                    if (target && target.GetComponent<Slider>())
                        target.GetComponent<Slider>().value = z;
                    else if (target)
                        _Output.WriteLine("no slider on " + target.name);
                    break;
                case "show":
                    if (n == 1)
                        ShowScreen();
                    else
                        ShowObject(Join(words, 1, n));
                    return true;
                default:
                    return false;
            }
            // Input commands get exactly one frame, so the press or scroll is seen during that
            // frame.
            Application.RunFrame(FrameTime);
            return true;
        }

        private void ShowScreen()
        {
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                if (text.enabled)
                    _Output.WriteLine("text " + text.name + ": " + text.text);
            foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
                _Output.WriteLine("slider " + slider.name + " " + F(slider.value) + (slider.enabled ? "" : " disabled"));
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
                _Output.WriteLine("button " + button.name + (button.interactable ? " interactable" : " not interactable"));

            // Sounds and calls since the last show; repeats in a row are counted: "ScoreBeep x12".
            List<string> played = AudioSource.Played, sounds = new List<string>();
            // Runs of equal names are collapsed. For ["A", "A", "B"], repeats is 2 and then 1,
            // giving "A x2, B".
            for (int i = 0, repeats; i < played.Count; i += repeats)
            {
                for (repeats = 1; i + repeats < played.Count && played[i + repeats] == played[i]; repeats++)
                {
                }
                sounds.Add(played[i] + (repeats > 1 ? " x" + repeats : ""));
            }
            if (sounds.Count > 0)
                _Output.WriteLine("sounds " + string.Join(", ", sounds));
            // Recorded sounds and calls are cleared, so the next show lists only what happened
            // after this one.
            played.Clear();
            foreach (string call in Application.ExternalCalls)
                _Output.WriteLine("call " + call);
            Application.ExternalCalls.Clear();

            // The world: the station's grid cells with their parts, the enemy ships, the waves.
            GameObject station = GameObject.Find("SpaceStation");
            // When no "SpaceStation" is found, as in the main menu, the empty array prints no
            // parts.
            foreach (GridBehaviour cell in station ? station.GetComponentsInChildren<GridBehaviour>() : new GridBehaviour[0])
            {
                int links = 0;
                foreach (Transform child in cell.transform)
                    if (child.name.StartsWith("ConnectionVisual") && child.gameObject.activeSelf)
                        links++;
                _Output.WriteLine("part " + cell.name + " at " + XZ(cell.transform.position)
                    + (cell.ShipComponent ? " hp " + F(cell.ShipComponent.Hitpoints) : " empty") + " links " + links
                    + (cell.MouseCollider.renderer.sharedMaterial == cell.GridSelected ? " highlight" : ""));
            }
            foreach (EnemyShip ship in UnityEngine.Object.FindObjectsOfType<EnemyShip>())
                _Output.WriteLine("ship " + ship.name + " at " + XZ(ship.transform.position) + " hp " + F((float)_ShipHitpoints.GetValue(ship))
                    + (ship.IsHover ? " hover" : "") + (ship.IsTarget ? " target" : ""));
            foreach (Wave wave in UnityEngine.Object.FindObjectsOfType<Wave>())
                _Output.WriteLine("wave " + wave.name + " at " + XZ(wave.transform.position) + " ships " + wave.Ships.Length);
        }

        private void ShowObject(string name)
        {
            GameObject go = Find(name, true);
            if (!go)
                return;
            Vector3 angles = go.transform.eulerAngles;
            string line = go.name + (go.activeInHierarchy ? " active" : " inactive") + " at " + XZ(go.transform.position, true)
                + " rotation " + F(Angle(angles.x)) + "," + F(Angle(angles.y)) + "," + F(Angle(angles.z));
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer && renderer.sharedMaterial)
            {
                Color c = renderer.sharedMaterial.color;
                Vector2 offset = renderer.sharedMaterial.mainTextureOffset;
                line += " color " + F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a) + " offset " + F(offset.x) + "," + F(offset.y);
            }
            _Output.WriteLine(line);
        }

        /// <summary>
        /// GameObject.Find; for show also an inactive object whose parent is active.
        /// </summary>
        private GameObject Find(string name, bool inactive = false)
        {
            GameObject found = GameObject.Find(name);
            // The fallback scans the direct children of every found Transform and keeps the first
            // match. An inactive object at the root is nobody's child and is not found.
            foreach (Transform t in inactive && !found ? UnityEngine.Object.FindObjectsOfType<Transform>() : new Transform[0])
                foreach (Transform child in t)
                    if (!found && child.name == name)
                        found = child.gameObject;
            if (!found)
                _Output.WriteLine("no object " + name);
            return found;
        }

        private static bool Number(string text, out float value)
        {
            // The invariant culture means "0.5" parses on any locale and "0,5" fails.
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static string Join(string[] words, int from, int to)
        {
            // The range runs from "from" up to, but not including, "to": Join(words, 1, 3) joins
            // words[1] and words[2].
            return string.Join(" ", words, from, to - from);
        }

        private static float Angle(float a)
        {
            // Wraps any angle into [0, 360): -90 gives (-90 + 360) % 360 = 270. A value of 359.995
            // or more prints as 0, not 360.
            a = (a % 360 + 360) % 360;
            return a >= 359.995f ? 0 : a;
        }

        private static string F(float v)
        {
            // Values closer to zero than 0.005 print as "0.00", so -0.004 does not show as
            // "-0.00".
            return (Math.Abs(v) < 0.005f ? 0 : v).ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string XZ(Vector3 v, bool withY = false)
        {
            return F(v.x) + "," + (withY ? F(v.y) + "," : "") + F(v.z);
        }
    }
}
