// The host's part, in the role of the Unity player: `dotnet run --project example [-- --save-dir DIR]`
// loads the Boot scene and then reads commands from standard input, one a line, until its end:
//   wait S                 run S seconds of frames (1/30 s each)
//   tap NAME               NGUI press, release and OnClick on the visible object NAME (`A/B` path
//                          allowed), or else the OnGUI button or toggle with that text
//   press NAME / release NAME    OnPress(true) / OnPress(false) on NAME
//   type NAME TEXT         the text of the UIInput NAME (empty without TEXT), or the value of
//                          the UISlider NAME
//   key escape             the back key
//   show                   print the screen (format: Host/HostScreen.cs)
// Each command is echoed as "> command"; an input command is followed by one frame. At the end
// the game gets OnApplicationQuit and PlayerPrefs are saved. While the loading screen's bar moves,
// each new value is printed as "Loading bar: N%".
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

static class Program
{
    static readonly FieldInfo percentLoaded = typeof(LoadingScreen).GetField("mPercentLoaded", BindingFlags.Static | BindingFlags.NonPublic);
    static int shownPercent = -1;

    static void Main(string[] args)
    {
        // The game formats and parses numbers with the current culture; the player's locale is
        // the host's business, so the whole process runs in the invariant culture.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        int dir = Array.IndexOf(args, "--save-dir");
        if (dir >= 0 && dir + 1 < args.Length)
            EngineHost.SaveDirectory = Path.GetFullPath(args[dir + 1]);
        Directory.CreateDirectory(EngineHost.SaveDirectory);

        Scenes.Register();
        Bundles.Register();
        EngineHost.LoadScene("Boot");
        Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length > 0)
            {
                Console.WriteLine("> " + line);
                try
                {
                    Run(line);
                }
                catch (FormatException)
                {
                    Console.WriteLine("Cannot do: " + line);
                }
            }
        }
        EngineHost.Quit();
    }

    static void Frame()
    {
        EngineHost.Frame();
        int percent = (int)Math.Round((float)percentLoaded.GetValue(null) * 100f);
        if (percent != shownPercent)
        {
            shownPercent = percent;
            Console.WriteLine("Loading bar: " + percent + "%");
        }
    }

    static void Run(string line)
    {
        string[] words = line.Split(' ', 2);
        string command = words[0], name = words.Length > 1 ? words[1].Trim() : string.Empty, text = null;
        if (command == "type")
        {
            words = name.Split(' ', 2);
            name = words[0];
            text = words.Length > 1 ? words[1] : string.Empty;
        }
        GameObject target = command == "tap" || command == "press" || command == "release" || command == "type" ? HostScreen.Find(name) : null;
        switch (command)
        {
            case "wait":
                int frames = (int)Math.Ceiling(float.Parse(name, CultureInfo.InvariantCulture) / EngineHost.FrameTime - 0.001);
                for (int i = 0; i < frames; i++)
                    Frame();
                return;
            case "show":
                HostScreen.Show();
                return;
            case "key":
                if (name != "escape")
                    break;
                EngineHost.PressKey(KeyCode.Escape);
                Frame();
                return;
            case "tap":
                if (target != null)
                {
                    target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                    target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
                else if (EngineHost.GUIDrawn.Exists(d => d == "button: " + name || d.StartsWith("toggle: " + name + " (")))
                    EngineHost.TapGUI(name);
                else
                    break;
                Frame();
                return;
            case "press":
            case "release":
                if (target == null)
                    break;
                target.SendMessage("OnPress", command == "press", SendMessageOptions.DontRequireReceiver);
                Frame();
                return;
            case "type":
                if (target == null)
                    break;
                UIInput input = target.GetComponent<UIInput>();
                UISlider slider = target.GetComponent<UISlider>();
                if (input != null)
                    input.text = text;
                else if (slider != null)
                    slider.sliderValue = float.Parse(text, CultureInfo.InvariantCulture);
                else
                    break;
                Frame();
                return;
        }
        Console.WriteLine("Cannot do: " + line);
    }
}
