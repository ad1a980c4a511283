// Helpers the scene builders use to make objects the way a scene file would: named objects under
// their parents, components with their serialized fields set by reflection, buttons with their
// onClick, and pointer entries.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Kit
{
    public static GameObject Obj(string name, GameObject parent = null, Vector3? position = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (position.HasValue) go.transform.localPosition = position.Value;
        return go;
    }

    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>Adds a component and sets its fields by name, private [SerializeField] ones too.</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        var c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Wire(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    /// <summary>Sets a serialized field (public or [SerializeField]) or a property by name, as a scene does.</summary>
    public static void Wire(object target, string member, object value)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && t.Assembly != typeof(Engine).Assembly)
                    throw new ArgumentException(t.Name + "." + member + " is not serialized, so no scene can set it");
                f.SetValue(target, value);
                return;
            }
            var p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
            if (p != null && p.CanWrite)
            {
                p.SetValue(target, value);
                return;
            }
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + member);
    }

    public static Image Image(string name, GameObject parent, Sprite sprite = null)
    {
        var image = Add<Image>(Obj(name, parent));
        image.sprite = sprite;
        return image;
    }

    public static Text Text(string name, GameObject parent, string text = "")
    {
        var t = Add<Text>(Obj(name, parent));
        t.text = text;
        return t;
    }

    public static TextMesh TextMesh(string name, GameObject parent)
    {
        return Add<TextMesh>(Obj(name, parent));
    }

    /// <summary>A Button with an Image; onClick runs the given calls.</summary>
    public static Button Button(string name, GameObject parent, params UnityAction[] onClick)
    {
        var go = Obj(name, parent);
        Add<Image>(go);
        var button = Add<Button>(go);
        foreach (var call in onClick) button.onClick.AddListener(call);
        return button;
    }

    /// <summary>PointerEnter and PointerExit entries on the object's EventTrigger.</summary>
    public static void Hover(Component c, UnityAction enter, UnityAction exit)
    {
        var trigger = c.GetComponent<EventTrigger>() ?? c.gameObject.AddComponent<EventTrigger>();
        var enterEntry = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        enterEntry.callback.AddListener(_ => enter());
        trigger.triggers.Add(enterEntry);
        var exitEntry = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
        exitEntry.callback.AddListener(_ => exit());
        trigger.triggers.Add(exitEntry);
    }

    public static Sprite[] Sprites(params string[] names) => Array.ConvertAll(names, n => new Sprite(n));

    public static EventSystem EventSystem() => Add<EventSystem>(Obj("EventSystem"));
}
