// Test helpers for the round: start it, reach its players, hand them items.
using UnityEngine;

public static class RoundDrive
{
    /// <summary>Loads the round with the prefs and clicks Play.</summary>
    public static GameManager Start(params (string key, object value)[] prefs)
    {
        Drive.Load(7, prefs);
        Host.Click("Play");
        return Drive.Find<GameManager>("GameManager");
    }

    public static GameObject P(int number) => GameObject.Find("Player " + number);

    public static Player Player(int number) => P(number).GetComponent<Player>();

    public static int Items(int number) => Drive.Field<int>(Player(number), "_itemCount");

    public static int Valuables(int number) => Drive.Field<int>(Player(number), "_valuableItemCount");

    /// <summary>Drops pickups of the kind (or the valuable) on the player, which takes them in the next frame.</summary>
    public static void Give(int number, ItemTypesEnum kind, int count = 1, ValuableTypesEnum valuable = ValuableTypesEnum.None)
    {
        var prefab = Drive.Field<GameObject>(Player(number), "_pickupPrefab");
        for (int i = 0; i < count; i++)
        {
            var pickup = Object.Instantiate(prefab, P(number).transform.position + new Vector3(0, 1.5f, 0), Quaternion.identity);
            if (valuable != ValuableTypesEnum.None) pickup.GetComponent<ItemType>().ValuableType = valuable;
            pickup.GetComponent<ItemType>().PickupItemType = kind;
            Engine.Step(1f / 60f);
        }
    }

    /// <summary>Holds an input for some seconds, then lets go.</summary>
    public static void Hold(string axis, float value, float seconds)
    {
        Input.SetAxis(axis, value);
        Engine.Run(seconds);
        Input.SetAxis(axis, 0);
    }

    /// <summary>Turns player 1 to face along +X (1) or -X (-1) with a short press.</summary>
    public static void FaceX(float direction)
    {
        Input.SetAxis("Keyboard_Horizontal", direction);
        Engine.Step(1f / 60f);
        Input.SetAxis("Keyboard_Horizontal", 0);
        Engine.Step(1f / 60f);
    }

    /// <summary>Puts the mouse over the floor point, through the main camera, which looks along +Z tilted down.</summary>
    public static void MouseOver(Vector3 point)
    {
        Vector3 Floor(float x, float y)
        {
            var ray = Camera.main.ScreenPointToRay(new Vector3(x, y, 0));
            return ray.origin - ray.direction * (ray.origin.y / ray.direction.y);
        }
        Vector3 origin = Floor(0, 0);
        Input.mousePosition = new Vector3((point.x - origin.x) / (Floor(1, 0) - origin).x, (point.z - origin.z) / (Floor(0, 1) - origin).z, 0);
    }

    /// <summary>Player 1 throws with the keyboard, the mouse over the target, or else ten units along its facing.</summary>
    public static void Throw(Vector3? target = null)
    {
        MouseOver(target ?? P(1).transform.position + P(1).transform.forward * 10);
        Input.SetAxis("Keyboard_Throw", 1);
        Engine.Step(1f / 60f);
        Input.SetAxis("Keyboard_Throw", 0);
    }

    public static GameObject UiChild(string parent, string name) => GameObject.Find(parent).transform.FindChild(name).gameObject;
}
