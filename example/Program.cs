// The host's part: builds the scene, starts it, and stands in for the touch screen. Standard input,
// a line at a time (# starts a comment):
//   OBJECT METHOD [ARG]   tap: calls that public method on a script of the named object
//   wait SECONDS          runs that much simulated time, then prints what the screen shows
//   tilt X                tilts the device sideways (Input.acceleration.x)
//   wheel DEGREES         turns the on-screen steering wheel
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using CityBus;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Input is read until it ends. Each line is echoed after "&gt; " before it runs, and a failing
    /// line prints an error without stopping the loop.
    /// </summary>
    public static void Main()
    {
        CityScene scene = CityScene.Build();
        Engine.LoadScene();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Text after # is dropped and runs of spaces collapse, so "  wait  2 # go" becomes the
            // two words wait and 2.
            string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + string.Join(" ", words));
            try
            {
                Console.Write(Do(scene, words));
            }
            catch (Exception e)
            {
                // Invoke wraps the called method's exception, so the inner exception carries the
                // method's own message.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        Engine.UnloadScene();
    }

    static string Do(CityScene scene, string[] words)
    {
        // A number exists only when there are exactly two words and the second parses in the
        // invariant culture; otherwise it is NaN, which fails every check below. So "wait -1"
        // falls through to the object lookup.
        float number = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN;
        if (words[0] == "wait" && number >= 0)
        {
            Engine.Run(number);
            return Screen(scene);
        }
        if (words[0] == "tilt" && !float.IsNaN(number))
        {
            Input.acceleration = new Vector3(number, 0, 0);
            return "";
        }
        if (words[0] == "wheel" && !float.IsNaN(number))
        {
            scene.hud.steeringWheel.angle = number;
            return "";
        }
        // Find matches active objects only, by name.
        GameObject target = GameObject.Find(words[0]);
        if (words.Length < 2 || words.Length > 3 || target == null)
            throw new ArgumentException("unknown line: use OBJECT METHOD [ARG] on an active object, wait SECONDS, tilt X or wheel DEGREES");
        // Only scripts on the named object itself are searched, not its children, and the first
        // one with a public method of that name runs.
        foreach (MonoBehaviour script in target.transform.GetComponentsInChildren<MonoBehaviour>().Where(s => s.gameObject == target))
        {
            MethodInfo method = script.GetType().GetMethod(words[1]);
            if (method == null)
                continue;
            // A third word is converted to every parameter's type. Without one, value types get
            // their default, such as 0 or false, and other types get null.
            object[] args = method.GetParameters().Select(p => words.Length > 2
                ? Convert.ChangeType(words[2], p.ParameterType, CultureInfo.InvariantCulture)
                : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            method.Invoke(script, args);
            return "";
        }
        throw new ArgumentException(words[0] + " has no public method " + words[1]);
    }

    /// <summary>
    /// Builds one frame of text: time, game state and coins, then the shown labels and sprites, the
    /// active buttons, the bus, the current stand and the saved progress.
    /// </summary>
    static string Screen(CityScene scene)
    {
        HUDMenuEventListner hud = scene.hud;
        CityBusStand stand = CityBusStandsManager.instance.currentActiveBusStand;
        StringBuilder screen = new StringBuilder();
        screen.AppendLine(FormattableString.Invariant($"time {Time.time:F2} s, {GameManager.Instance.GetCurrentGameState()}, coins {scene.coins.coins}"));
        screen.AppendLine("  labels: " + string.Join(", ", hud.GetComponentsInChildren<UILabel>().Where(l => Shown(l) && l.text != "").Select(l => l.name + " \"" + l.text + "\"")));
        screen.AppendLine("  sprites: " + string.Join(", ", hud.GetComponentsInChildren<UISprite>().Where(Shown)
            .Select(s => s.name + " " + s.spriteName + (s.fillAmount < 1 ? FormattableString.Invariant($" {s.fillAmount:F2}") : ""))));
        // GetComponentsInChildren skips inactive objects, so only active buttons are listed.
        screen.AppendLine("  buttons: " + string.Join(" ", hud.GetComponentsInChildren<BoxCollider>().Select(b => b.name)));
        screen.AppendLine(FormattableString.Invariant($"  bus at {scene.bus.transform.position}, speed {hud.target.speed:F1}, doors {(scene.conductor.doorHandler.IsOpened() ? "open" : "shut")}"));
        // Waiting passengers are counted as the PersonController objects under the stand.
        screen.AppendLine(stand == null ? "  no stand yet" : "  stand " + stand.name + (stand.GetComponent<BoxCollider>().enabled ? " open" : " closed")
            + ", passengers waiting " + stand.GetComponentsInChildren<PersonController>().Length);
        screen.AppendLine("  progress: episode " + UserPrefs.currentEpisode + " level " + UserPrefs.currentLevel + ", unlocked levels "
            + string.Join("/", UserPrefs.unlockLevelsArrays) + ", stars " + string.Join("", UserPrefs.starsAgainstLevel));
        return screen.ToString();
    }

    // A widget shows when it is enabled and neither it nor a widget or panel above it is faded out.
    static bool Shown(UIWidget widget)
    {
        // A missing widget or panel makes the comparison false, so only an actual alpha of 0 or
        // below hides the widget.
        for (Transform t = widget.transform; t != null; t = t.parent)
            if (t.GetComponent<UIWidget>()?.alpha <= 0 || t.GetComponent<UIPanel>()?.alpha <= 0)
                return false;
        return widget.enabled;
    }
}
