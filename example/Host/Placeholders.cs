// The placeholder scene objects. The scenes and prefabs of the game are not in the repository, so
// the host builds objects with exactly the components and named children the code looks up:
// - every public field the game's own classes declare gets what Unity's deserialisation would give:
//   a Component or GameObject field a child named after the field (with that component, filled by
//   the same rule up to a few levels), a string "", an array or List an empty one, a [Serializable]
//   class a fresh instance;
// - a panel's button components (a type with an enum field `Action` that is initialised with the
//   panel, or is named after it: GarageButton for GaragePanel) get one child per enum value,
//   named after the value, but for the values that no code handles and that open no panel;
// - what a rule cannot know (menu buttons, array contents) comes from a PanelPlaceholder subclass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Panel-specific placeholder content, one subclass per panel group in its own file (found by
// reflection). Build runs before the generic rule, which then fills what is still empty.
abstract class PanelPlaceholder
{
    public abstract PanelManager.PanelNames[] Panels { get; }

    public abstract void Build(IBasePanel panel);
}

static class Placeholders
{
    static readonly Assembly Game = typeof(IBasePanel).Assembly;
    const int MaxDepth = 3;

    static readonly List<PanelPlaceholder> specifics = typeof(PanelPlaceholder).Assembly.GetTypes()
        .Where(t => t.IsSubclassOf(typeof(PanelPlaceholder)) && !t.IsAbstract)
        .Select(t => (PanelPlaceholder)Activator.CreateInstance(t)).ToList();

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        T c = Child(parent, name).AddComponent<T>();
        Fill(c);
        return c;
    }

    // A prefab that a panel copies rows from: kept beside the panel's template, among the
    // prefabs (out of the scene), so the panel refers to it and never shows it itself.
    public static T Template<T>(IBasePanel panel, string name) where T : Component
    {
        return Child<T>(panel.transform.parent.gameObject, name);
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        Fill(c);
        return c;
    }

    // The panel's template: `<PanelNames>` with the panel class (`<name>Panel`, GameResultsPanel for
    // Results; the menus MainMenu and Race are plain IBasePanel panels) and an NGUI UIPanel.
    public static IBasePanel Panel(GameObject holder, PanelManager.PanelNames name)
    {
        Type type = name == PanelManager.PanelNames.Results ? typeof(GameResultsPanel)
            : Game.GetType(name + "Panel") ?? typeof(IBasePanel);
        GameObject go = Child(holder, name.ToString());
        go.AddComponent<UIPanel>();
        IBasePanel panel = (IBasePanel)go.AddComponent(type);
        panel.mPanelName = name;
        foreach (PanelPlaceholder p in specifics.Where(p => p.Panels.Contains(name)))
            p.Build(panel);
        Fill(panel);
        foreach (Type button in Game.GetTypes().Where(t => IsButtonOf(t, type)))
            ActionChildren(go, button);
        return panel;
    }

    static bool IsButtonOf(Type button, Type panel)
    {
        FieldInfo action = button.GetField("Action");
        if (!button.IsSubclassOf(typeof(MonoBehaviour)) || action == null || !action.FieldType.IsEnum || panel == typeof(IBasePanel))
            return false;
        MethodInfo init = button.GetMethod("Initialize");
        ParameterInfo[] ps = init == null ? new ParameterInfo[0] : init.GetParameters();
        string prefix = panel.Name.Substring(0, panel.Name.Length - "Panel".Length);
        return (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(panel)) || button.Name == prefix + "Button" || button.Name == prefix + "Buttons";
    }

    // Actions that no code handles and that name no panel, or whose panel the game opens only
    // behind a check (tuning is bought on the upgrade screen): no button is built for them.
    static readonly string[] Unhandled = { "GarageButton.Tune", "GarageButton.BuyRP", "GarageUpgradeButton.BuyRP" };

    // One child per value of the button's Action enum, named after the value, unless one exists
    // (a panel file may also place such named buttons in groups further down).
    public static void ActionChildren(GameObject parent, Type button)
    {
        FieldInfo action = button.GetField("Action");
        foreach (object value in Enum.GetValues(action.FieldType))
        {
            if (Unhandled.Contains(button.Name + "." + value) || parent.transform.Find(value.ToString()) != null || Has(parent.transform, button, value.ToString()))
                continue;
            Component c = Child(parent, value.ToString()).AddComponent(button);
            action.SetValue(c, value);
            Fill(c);
        }
    }

    static bool Has(Transform t, Type button, string name)
    {
        foreach (Transform child in t)
        {
            if ((child.name == name && child.GetComponent(button) != null) || Has(child, button, name))
                return true;
        }
        return false;
    }

    public static void Fill(Component c)
    {
        Fill(c, c.gameObject, 0);
    }

    static void Fill(object target, GameObject owner, int depth)
    {
        for (Type t = target.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(target) != null)
                    continue;
                object value = Make(f.FieldType, f.Name, owner, depth);
                if (value != null)
                    f.SetValue(target, value);
            }
        }
    }

    static object Make(Type type, string name, GameObject owner, int depth)
    {
        if (type == typeof(string))
            return string.Empty;
        if (type.IsArray)
            return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            return Activator.CreateInstance(type);
        if (depth >= MaxDepth)
            return null;
        if (type == typeof(GameObject))
            return Child(owner, name);
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !Skipped(type))
        {
            GameObject child = Child(owner, name);
            Component c = type == typeof(Transform) ? child.transform : child.AddComponent(type);
            Fill(c, child, depth + 1);
            return c;
        }
        if (type.IsClass && type.Assembly == Game && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            object o = Activator.CreateInstance(type);
            Fill(o, owner, depth + 1);
            return o;
        }
        return null;
    }

    // Scene-wide managers and other screens are not parts of a panel.
    static bool Skipped(Type type)
    {
        return type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || typeof(IBasePanel).IsAssignableFrom(type) || typeof(IBaseScreen).IsAssignableFrom(type) || type == typeof(PanelManager)
            || type == typeof(DialogManager) || type == typeof(GUIManager) || type == typeof(AudioManager) || type == typeof(Camera);
    }
}
