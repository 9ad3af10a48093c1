// What the player sees and touches. The visible objects are the live ones (the object and all its
// parents active), leaving out panels other than the open one (a covered panel is still fading
// out). `show` prints, between "--- screen ---" and "--- end ---", one line each:
//   panel: <open panel>              (the PanelManager's top panel, "none" before the first)
//   dialog: <DialogTypes value>      (each open dialog)
//   text <object>: <text>            (each visible UILabel with text; line breaks as \n)
//   input <object>: <text>           (each visible UIInput)
//   slider <object>: <value>         (each visible UISlider, two decimals)
//   toggle <object>: on|off          (each visible UIToggleButton)
//   audio <clip>: playing|muted      (each AudioSource playing on a live object)
//   button <object>                  (each visible object with a script taking OnClick or OnPress)
//   gui <kind>: <text>               (what OnGUI drew in the last frame: label, button, toggle, window)
//   vibrated: <times>                (the device vibrated since the last show)
// in scene order. Object names are as in the scene; `tap` takes the name or a path `A/B`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class HostScreen
{
    static readonly Dictionary<Type, bool> tappable = new Dictionary<Type, bool>();
    static int vibrationsShown;

    public static IEnumerable<GameObject> Visible()
    {
        IBasePanel current = PanelManager.Instance == null ? null : PanelManager.Instance.CurrentPanel;
        return EngineHost.RootObjects().SelectMany(root => Walk(root, current));
    }

    static IEnumerable<GameObject> Walk(GameObject go, IBasePanel current)
    {
        IBasePanel panel = go.GetComponent<IBasePanel>();
        if (!go.active || (panel != null && panel != current))
            yield break;
        yield return go;
        foreach (Transform child in go.transform)
        {
            foreach (GameObject g in Walk(child.gameObject, current))
                yield return g;
        }
    }

    public static bool Takes(GameObject go)
    {
        return go.GetComponents<MonoBehaviour>().Any(mb => mb.enabled && Tappable(mb.GetType()));
    }

    static bool Tappable(Type type)
    {
        if (!tappable.TryGetValue(type, out bool result))
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            tappable[type] = result = type.GetMethod("OnClick", flags, null, Type.EmptyTypes, null) != null
                || type.GetMethod("OnPress", flags, null, new[] { typeof(bool) }, null) != null;
        }
        return result;
    }

    public static void Show()
    {
        IBasePanel current = PanelManager.Instance == null ? null : PanelManager.Instance.CurrentPanel;
        Console.WriteLine("--- screen ---");
        Console.WriteLine("panel: " + (current == null ? "none" : current.mPanelName.ToString()));
        List<GameObject> visible = Visible().ToList();
        foreach (GameObject go in visible)
        {
            IDialog dialog = go.GetComponent<IDialog>();
            if (dialog != null)
                Console.WriteLine("dialog: " + dialog.m_pType);
        }
        foreach (GameObject go in visible)
        {
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text))
                Console.WriteLine("text " + go.name + ": " + label.text.Replace("\n", "\\n"));
            UIInput input = go.GetComponent<UIInput>();
            if (input != null)
                Console.WriteLine("input " + go.name + ": " + input.text);
            UISlider slider = go.GetComponent<UISlider>();
            if (slider != null)
                Console.WriteLine("slider " + go.name + ": " + slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
            UIToggleButton toggle = go.GetComponent<UIToggleButton>();
            if (toggle != null)
                Console.WriteLine("toggle " + go.name + ": " + (toggle.isOn ? "on" : "off"));
            foreach (AudioSource audio in go.GetComponents<AudioSource>())
            {
                if (audio.isPlaying && audio.clip != null)
                    Console.WriteLine("audio " + audio.clip.name + ": " + (audio.mute ? "muted" : "playing"));
            }
            if (Takes(go))
                Console.WriteLine("button " + go.name);
        }
        foreach (string drawn in EngineHost.GUIDrawn)
        {
            if (!drawn.EndsWith(": "))
                Console.WriteLine("gui " + drawn);
        }
        if (EngineHost.Vibrations > vibrationsShown)
            Console.WriteLine("vibrated: " + (EngineHost.Vibrations - vibrationsShown));
        vibrationsShown = EngineHost.Vibrations;
        Console.WriteLine("--- end ---");
    }

    // The visible object called `path` (a name, or names of parents and the object joined by '/'),
    // one in a dialog before others; null if there is none.
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        List<GameObject> found = Visible().Where(go => Matches(go.transform, names)).ToList();
        return found.LastOrDefault(InDialog) ?? found.FirstOrDefault();
    }

    static bool Matches(Transform t, string[] names)
    {
        for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
        {
            if (t == null || t.name != names[i])
                return false;
        }
        return true;
    }

    static bool InDialog(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.GetComponent<IDialog>() != null)
                return true;
        }
        return false;
    }
}
