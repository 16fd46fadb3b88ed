/*
 * Runs one typed command against the scene and returns its message followed by a fresh screen.
 * touch and drag store the finger position and pass it to Input.SetTouch as pressed, release
 * passes the stored position as lifted, and click presses a button found by its path under
 * UIRoot/Canvas; each of these then runs Engine.Frame once, while wait hands its seconds to
 * Engine.Run. Screen is also called by Program for the first view, after Scene.Load and one
 * Engine.Frame, and it reads GameManager.instance, PlayerController.instance and
 * MapController.Instance.CurLevelItem directly.
 */
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's typed commands, each followed by the screen: the game state, the active texts and
/// buttons under UIRoot/Canvas, the player and the guards.
/// </summary>
public static class Host
{
    /// <summary>
    /// The last touched point, kept so that release lifts the finger where the last touch or drag
    /// put it; before any touch it is (0, 0).
    /// </summary>
    static Vector2 finger;

    public static string Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces do no harm; a blank line gives no words
        // and an empty command, which ends in the unknown-command message.
        string[] words = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string message = "";
        // touch and drag are handled alike and need exactly two numbers, read with the invariant
        // culture: "3.5" parses on any machine, "3,5" does not, and a command with a bad number
        // falls through to the unknown-command branch.
        if ((command == "touch" || command == "drag") && words.Length == 3
            && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            finger = new Vector2(x, y);
            Input.SetTouch(true, finger);
            Engine.Frame();
        }
        else if (command == "release")
        {
            Input.SetTouch(false, finger);
            Engine.Frame();
        }
        else if (command == "click" && words.Length == 2)
        {
            // Click returns text only when no button is shown at the path, but the frame is run
            // either way.
            message = Click(words[1]);
            Engine.Frame();
        }
        else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            Engine.Run(seconds);
        }
        else
        {
            // quit is listed here, but Program stops on it before calling Execute.
            message = "unknown command: " + line.Trim() + " (touch X Y, drag X Y, release, click PATH, wait S, quit)\n";
        }
        // The screen is appended after every command, including an unknown one.
        return message + Screen();
    }

    /// <summary>
    /// Pointer down, pointer up and click on the button at path under UIRoot/Canvas.
    /// </summary>
    static string Click(string path)
    {
        Transform t = GameObject.Find("UIRoot").transform.Find("Canvas/" + path);
        Button button = t == null ? null : t.GetComponent<Button>();
        // Inactive buttons are refused, so a button under a hidden panel such as ResultUI at start
        // cannot be clicked.
        if (button == null || !button.gameObject.activeInHierarchy)
        {
            return "no button shown at " + path + "\n";
        }
        // Down and up go through the EventTrigger before the click, in the order of a real press,
        // so the ButtonPress feedback wired in Scene.Button runs too; a button without an
        // EventTrigger gets the click alone.
        EventTrigger trigger = button.GetComponent<EventTrigger>();
        trigger?.OnPointerDown(new PointerEventData());
        trigger?.OnPointerUp(new PointerEventData());
        button.OnPointerClick(new PointerEventData());
        return "";
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("state: " + GameManager.instance.GameState);
        // Unity's GetComponentsInChildren leaves out inactive objects by default, so only shown
        // views are listed.
        foreach (Transform view in GameObject.Find("UIRoot").transform.Find("Canvas").GetComponentsInChildren<Transform>())
        {
            string path = view.name;
            // The path is built upward and stops below Canvas, so a view prints as, for example,
            // MainUI/GroupGold/lblGold, the same form that click expects.
            for (Transform p = view.parent; p != null && p.name != "Canvas"; p = p.parent)
            {
                path = p.name + "/" + path;
            }
            // A Text wins over the other checks, and a button, which also carries an Image, is
            // reported as a button; a plain image is listed only when it has neither.
            if (view.GetComponent<Text>() != null)
            {
                screen.AppendLine("  " + path + ": " + view.GetComponent<Text>().text);
            }
            else if (view.GetComponent<Button>() != null)
            {
                screen.AppendLine("  " + path + " [button]");
            }
            else if (view.GetComponent<Image>() != null)
            {
                Image image = view.GetComponent<Image>();
                // A partly filled image shows its fill with two decimals: picSliderValue, built
                // with fillAmount 0, prints "[image 0.00]"; a full image prints just "[image]".
                screen.AppendLine("  " + path + (image.fillAmount < 1 ? " [image " + image.fillAmount.ToString("0.00") + "]" : " [image]"));
            }
        }
        PlayerController player = PlayerController.instance;
        LevelItem level = MapController.Instance.CurLevelItem;
        int boxes = 0;
        int collected = 0;
        // Inactive boxes are included, and a Trigger-tagged box counts as collected once its
        // collider is disabled: with Lvl1's ten boxes and three disabled, the line ends "boxes
        // 3/10".
        foreach (BoxCollider box in level.GetComponentsInChildren<BoxCollider>(true))
        {
            if (box.CompareTag("Trigger"))
            {
                boxes++;
                collected += box.enabled ? 0 : 1;
            }
        }
        screen.AppendLine(player.gameObject.activeInHierarchy
            ? "player: " + player.transform.position + (player.IsActive ? " out of its box" : " hidden under the box") + (player.Animator.GetBool("IsRun") ? ", running" : ", standing") + ", boxes " + collected + "/" + boxes
            : "player: not on the map, boxes " + collected + "/" + boxes);
        for (int i = 0; i < level.listPolice.Count; i++)
        {
            Police police = level.listPolice[i];
            Animator animator = police.Animator;
            // Checks in order: an active alert sprite means alerted even if the animator says run
            // or walk; IsRun beats IsWalk; neither flag means waits.
            string state = police.Sprite.activeSelf ? "alerted" : animator.GetBool("IsRun") ? "chases" : animator.GetBool("IsWalk") ? "patrols" : "waits";
            // Guards are numbered from 1 in listPolice order.
            screen.AppendLine("guard " + (i + 1) + ": " + police.transform.position + " " + state);
        }
        return screen.ToString();
    }
}
