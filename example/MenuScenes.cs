// The menu scenes 1 to 4: settings, level select with its loading screen, game customization and
// character customization.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static partial class Scenes
{
    /// <summary>
    /// Builds the standalone settings scene: the menu sits on a "Settings" object under a new
    /// "Canvas", with closeToMain set, and its Back button sends the game manager to scene 0.
    /// </summary>
    static void Settings()
    {
        var events = EventSystem();
        var gameManager = SimpleGameManager();
        var menu = SettingsMenu(Obj("Settings", Obj("Canvas")), events, gameManager, true);
        // Back must be created before WireBack, which finds it by name under the menu's root; in
        // the other order the lookup would not find it.
        Button("Back", menu.gameObject, () => gameManager.ChangeLevel(0));
        WireBack(menu);
    }

    /// <summary>
    /// The settings on the root: a row a player, the two volume rows, and the bottom buttons
    /// "Controls" and "Back"; the caller adds "Back" with its onClick and then calls WireBack.
    /// </summary>
    static SettingsMenu SettingsMenu(GameObject root, UnityEngine.EventSystems.EventSystem events, GameManager gameManager, bool closeToMain)
    {
        // Kit.Add takes name and value pairs, so each even position is a field name and the next
        // one is its value. The effects AudioSource goes on the same root object as the menu.
        var menu = Add<SettingsMenu>(root, "_closeToMain", closeToMain, "controlsLevelId", 5,
            "_controlNames", new[] { "Keyboard", "Controller", "Disabled" }, "_eventSystem", events, "_gameManager", gameManager,
            "_selectedColor", Color.yellow, "_buttonSelectedColor", Color.yellow,
            "_controlUnselectedColor", Color.white, "_sliderUnselectedColor", Color.white,
            "_fxAudio", Add<AudioSource>(root));
        var rows = new GameObject[4];
        var texts = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            // Each of the four player rows is a button whose click calls MoveControls(false). The
            // row's Text sits on the button's own object.
            var row = Button("P" + (i + 1) + " Controls", root, () => menu.MoveControls(false));
            texts[i] = Add<Text>(row.gameObject);
            rows[i] = row.gameObject;
            // This copies i for the closure. A for loop has a single i shared by every iteration,
            // so capturing it directly would leave every hover handler seeing 4 once the loop
            // ends.
            int id = i;
            Hover(row, () => menu.MouseHoverOver(id), menu.MouseHoverExit);
        }
        var volumes = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            var volume = Obj(i == 0 ? "Music" : "Effects", root);
            var slider = Add<Slider>(Obj("Slider", volume));
            Image("Handle", Obj("Handle Slide Area", slider.gameObject));
            // The slider's new value is discarded, because SetMusic and SetFx are called with no
            // argument. Both mute toggles call the same SetMute.
            if (i == 0) slider.onValueChanged.AddListener(_ => menu.SetMusic());
            else slider.onValueChanged.AddListener(_ => menu.SetFx());
            Text("Text", volume);
            var mute = Add<Toggle>(Obj("Mute", volume));
            Image("Background", mute.gameObject);
            mute.onValueChanged.AddListener(_ => menu.SetMute());
            // Hover ids carry on after the rows (0 to 3): Music gets 4 and Effects 5. Controls is
            // 6 and Back is 7.
            int id = 4 + i;
            // Hover takes a Component, and the volume row is a bare GameObject, so its Transform
            // stands in for it.
            Hover(volume.transform, () => menu.MouseHoverOver(id), menu.MouseHoverExit);
            volumes[i] = volume;
        }
        var controls = Button("Controls", root, menu.ToggleControlsInfo);
        Hover(controls, () => menu.MouseHoverOver(6), menu.MouseHoverExit);
        // The arrays are wired only after the loops have filled them, so the menu gets them in
        // creation order.
        Wire(menu, "_controls", rows);
        Wire(menu, "_controlTexts", texts);
        Wire(menu, "_volumeControls", volumes);
        return menu;
    }

    /// <summary>Wires the bottom buttons, once "Back" stands under the settings' root.</summary>
    static void WireBack(SettingsMenu menu)
    {
        // FindChild looks up the buttons by name among the root's children. "Controls" comes from
        // SettingsMenu and "Back" from the caller, and both must already exist.
        var controls = menu.transform.FindChild("Controls").GetComponent<Button>();
        var back = menu.transform.FindChild("Back").GetComponent<Button>();
        Hover(back, () => menu.MouseHoverOver(7), menu.MouseHoverExit);
        Wire(menu, "_bottomButtons", new[] { controls, back });
    }

    static void LevelSelect()
    {
        var events = EventSystem();
        var canvas = Obj("Canvas");
        var loading = Inactive(Obj("Loading", canvas));
        var start = Button("Start", loading);
        // The loading screen opens with its Start button inactive and its fill bar at 0.
        Inactive(start.gameObject);
        var fill = Image("Fill", loading);
        fill.fillAmount = 0f;
        // The four tip objects are images made here under the loading object. The six sprites are
        // a separate set.
        var screen = Add<LoadingScreen>(loading, "_fillBar", fill.gameObject, "_startButton", start.gameObject,
            "_tipObjects", new[] { "Tip 1", "Tip 2", "Tip 3", "Tip 4" }.Select(n => Image(n, loading).gameObject).ToArray(),
            "_sprites", Sprites("Tip A", "Tip B", "Tip C", "Tip D", "Tip E", "Tip F"));
        start.onClick.AddListener(screen.ChangeLevel);
        // Level select receives the inactive loading object itself, not its LoadingScreen
        // component.
        var select = Add<LevelSelect>(Obj("Level Select", canvas), "_loadScreen", loading, "_eventSystem", events, "_selectedColor", Color.yellow);
        string[] themes = { "Normal", "Old", "Pool", "All" };
        var buttons = new Button[themes.Length];
        for (int i = 0; i < themes.Length; i++)
        {
            int id = i;
            // Each theme button passes its index, from 0 for Normal to 3 for All, both to
            // ChangeToRandomLevel and to the hover handler.
            buttons[i] = Button(themes[i], select.gameObject, () => select.ChangeToRandomLevel(id));
            Hover(buttons[i], () => select.MouseHoverOver(id), select.MouseExit);
        }
        Wire(select, "_buttons", buttons);
    }

    static void GameCustomization()
    {
        var events = EventSystem();
        var gameManager = SimpleGameManager();
        var canvas = Obj("Canvas");
        var burger = Obj("Burger");
        // The burger starts with 5 of its 10 layers showing, and the fries start with 3.
        var burgerLayers = Layers("Burger", burger, 5);
        var burgerTop = Obj("Burger Top", burger);
        Add<Rigidbody>(burgerTop, "useGravity", false);
        var burgerCustom = Add<BurgerCustom>(burger, "_layerArr", burgerLayers);
        var fries = Obj("Fries");
        var friesCustom = Add<FriesCustom>(fries, "_layerArr", Layers("Fries", fries, 3));
        var custom = Add<GameCustomization>(Obj("Game Customization", canvas), "_eventSystem", events,
            "_selectedTextColor", Color.yellow, "_unselectedTextColor", Color.white, "_selectedButtonColor", Color.yellow);
        var burgerStart = Add<BurgerStart>(burger, "_gameManager", gameManager, "_burgerTop", burgerTop, "_gameCustomizer", custom, "_levelInt", 4);
        var eventsToggle = Add<Toggle>(Obj("Events", canvas));
        eventsToggle.isOn = true;
        var back = Button("Back", canvas, () => gameManager.ChangeLevel(0));
        var rounds = Text("Rounds", canvas);
        var length = Text("Length", canvas);
        // Start runs burgerStart.StartTimer and then burgerCustom.StartTimer, in the order their
        // listeners are added.
        var start = Button("Start", canvas, burgerStart.StartTimer, burgerCustom.StartTimer);
        Wire(custom, "_events", eventsToggle);
        Wire(custom, "_roundsText", rounds);
        Wire(custom, "_lengthText", length);
        // Each plus or minus button updates the panel's count and the matching stack. Rounds
        // change the burger's layers, and length changes the fries' layers.
        Wire(custom, "_minusRounds", Button("Rounds -", canvas, custom.RemoveRound, burgerCustom.RemoveLayer));
        Wire(custom, "_plusRounds", Button("Rounds +", canvas, custom.AddRound, burgerCustom.AddLayer));
        Wire(custom, "_minusLength", Button("Length -", canvas, custom.RemoveLength, friesCustom.RemoveLayer));
        Wire(custom, "_plusLength", Button("Length +", canvas, custom.AddLength, friesCustom.AddLayer));
        Wire(custom, "_startButton", start);
        Wire(custom, "_burgerStart", burgerStart);
        Wire(custom, "_burger", burgerCustom);
        Wire(custom, "_fries", friesCustom);
        Wire(custom, "_backButton", back);
        // Hover ids follow this order: Back 0, Events 1, Rounds 2, Length 3, Start 4. The Text
        // labels, not the plus and minus buttons, carry the rounds and length hovers.
        Component[] slots = { back, eventsToggle, rounds, length, start };
        for (int i = 0; i < slots.Length; i++)
        {
            int id = i;
            Hover(slots[i], () => custom.HoverOver(id), custom.MouseHoverExit);
        }
    }

    /// <summary>Ten layers "NAME 1" to "NAME 10" under the parent, the first ones active.</summary>
    static GameObject[] Layers(string name, GameObject parent, int active)
    {
        var layers = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            layers[i] = Obj(name + " " + (i + 1), parent);
            // Names count from 1 but indices from 0. With active 5, indices 0 to 4 ("NAME 1" to
            // "NAME 5") stay active and 5 to 9 become inactive. An active of 0 hides all ten
            // layers.
            if (i >= active) Inactive(layers[i]);
        }
        return layers;
    }

    static void CharacterCustomization()
    {
        EventSystem();
        var canvas = Obj("Canvas");
        var custom = Add<CharacterCustomization>(Obj("Character Customization", canvas),
            "_numHats", 4, "_numAnimals", 4, "_nextSceneId", 2, "_players", new PlayerAppearance[0]);
        // Both arrays hold 4 choices for each of 4 players, at index player * 4 + choice. For
        // example, P3's choice 2 sits at 2 * 4 + 2 = 10.
        var hats = new GameObject[16];
        var animals = new GameObject[16];
        var playerUI = new GameObject[2];
        var closedSigns = new GameObject[2];
        for (int player = 0; player < 4; player++)
        {
            string p = "P" + (player + 1);
            var ui = Obj(p + " UI", canvas);
            // Only players 3 and 4 get a UI slot and a closed sign, at index player - 2, so P3
            // uses 0 and P4 uses 1. Each sign is an inactive image placed directly under the
            // canvas.
            if (player >= 2)
            {
                playerUI[player - 2] = ui;
                closedSigns[player - 2] = Inactive(Image(p + " Closed", canvas).gameObject);
            }
            for (int choice = 0; choice < 4; choice++)
            {
                hats[player * 4 + choice] = Image(p + " Hat " + choice, ui).gameObject;
                // Hat choice 0 is the only hat shown at start, and every animal image begins
                // inactive.
                if (choice > 0) Inactive(hats[player * 4 + choice]);
                animals[player * 4 + choice] = Inactive(Image(p + " Animal " + choice, ui).gameObject);
            }
            var preview = Obj(p + " Preview", ui);
            var ready = Add<CCReady>(preview, "_characterAnimator", Add<Animator>(preview));
            Button(p + " Ready", ui, ready.ToggleReady);
        }
        Wire(custom, "_hatImages", hats);
        Wire(custom, "_animalImages", animals);
        Wire(custom, "_playerUI", playerUI);
        Wire(custom, "_closedSigns", closedSigns);
        for (int n = 3; n <= 4; n++)
        {
            // This copies n for the closures, because the loop variable is shared. These buttons
            // pass the player number (3 or 4), while player 1's arrow buttons below pass 0.
            int player = n;
            Button("Join P" + n, canvas, () => custom.EnablePlayer(player), custom.ChangePlayerCount);
            Button("Leave P" + n, canvas, () => custom.DisablePlayer(player), custom.ChangePlayerCount);
        }
        Button("P1 Hat <", canvas, () => custom.ChangeHatL(0));
        Button("P1 Hat >", canvas, () => custom.ChangeHatR(0));
        Button("P1 Animal <", canvas, () => custom.ChangeAnimalL(0));
        Button("P1 Animal >", canvas, () => custom.ChangeAnimalR(0));
        Button("Start", canvas, custom.StartGame);
    }
}
