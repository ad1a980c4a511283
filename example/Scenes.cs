// The scenes, built in code as the scene files would hold them (see the design's Scenes section).
// A build index with no builder loads an empty scene.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static partial class Scenes
{
    public static void Build(int buildIndex)
    {
        switch (buildIndex)
        {
            case 0: MainMenu(); break;
            case 1: Settings(); break;
            case 2: LevelSelect(); break;
            case 3: GameCustomization(); break;
            case 4: CharacterCustomization(); break;
            case 5: ControlsScreen(); break;
            case 6: Ranking(true); break;
            case 7: case 8: case 9: case 10: case 11: case 12: case 13: case 14: case 15: Round(); break;
            case 16: Ranking(false); break;
        }
    }

    /// <summary>A GameManager on its own object, for the scenes that only change levels and quit.</summary>
    static GameManager SimpleGameManager(bool isMainMenu = false)
    {
        return Add<GameManager>(Obj("GameManager"), "_isSimple", true, "_isMainMenu", isMainMenu);
    }

    static void MainMenu()
    {
        var events = EventSystem();
        var gameManager = SimpleGameManager(true);
        var menu = gameManager.gameObject.AddComponent<MainMenu>();
        var canvas = Obj("Canvas");
        string[] names = { "Quit", "Play", "Settings" };
        var buttons = new Button[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            int id = i;
            buttons[i] = Button(names[i], canvas, () => menu.PressButton(id));
            Hover(buttons[i], () => menu.MouseHoverOver(id), menu.MouseHoverExit);
        }
        Wire(menu, "_buttons", buttons);
        Wire(menu, "_eventSystem", events);
        Wire(menu, "_startId", 3);
        Wire(menu, "_settingsId", 1);
    }

    /// <summary>6, the ranking between rounds, with Next; or 16, the end, with Menu only.</summary>
    static void Ranking(bool withNext)
    {
        EventSystem();
        var gameManager = SimpleGameManager();
        var canvas = Obj("Canvas");
        var ranking = Add<RoundManager>(Obj("RoundManager"),
            "_first", Image("First", canvas), "_second", Image("Second", canvas),
            "_third", Image("Third", canvas), "_forth", Image("Fourth", canvas),
            "_firstScore", Text("First Score", canvas), "_secondScore", Text("Second Score", canvas),
            "_thirdScore", Text("Third Score", canvas), "_forthScore", Text("Fourth Score", canvas),
            "_Images", Sprites("Player 1", "Player 2", "Player 3", "Player 4"));
        if (withNext) Button("Next", canvas, () => gameManager.ChangeLevel(2));
        Button("Menu", canvas, ranking.ResetRanking, () => gameManager.ChangeLevel(0));
    }

    /// <summary>5, the controls screen: a key per ButtonUnique value in a grid of seven columns under an orthographic camera.</summary>
    static void ControlsScreen()
    {
        var gameManager = SimpleGameManager();
        var camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
        camera.tag = "MainCamera";
        Add<Camera>(camera, "orthographic", true, "orthographicSize", 5f);
        Add<ControlsScreen>(Obj("Controls Screen"), "_gameManager", gameManager,
            "_textButton", TextMesh("Button", null), "_textAction", TextMesh("Action", null), "_textPrice", TextMesh("Price", null));
        foreach (ButtonIdentifier.ButtonUnique unique in System.Enum.GetValues(typeof(ButtonIdentifier.ButtonUnique)))
        {
            int k = (int)unique;
            var key = Obj(unique.ToString(), null, new Vector3(-6 + 2 * (k % 7), 2 - 2 * (k / 7), 0));
            var type = unique <= ButtonIdentifier.ButtonUnique.RightArrow ? ButtonIdentifier.ButtonType.Key
                : unique <= ButtonIdentifier.ButtonUnique.Start ? ButtonIdentifier.ButtonType.GpButton
                : unique <= ButtonIdentifier.ButtonUnique.RightJoystick ? ButtonIdentifier.ButtonType.Joystick
                : unique <= ButtonIdentifier.ButtonUnique.RightBack ? ButtonIdentifier.ButtonType.BackButton
                : ButtonIdentifier.ButtonType.MouseButton;
            Add<ButtonIdentifier>(key, "_thisButtonUnique", unique, "_thisButtonType", type);
            Add<BoxCollider>(key, "size", Vector3.one);
            if (type == ButtonIdentifier.ButtonType.Joystick) Add<Animation>(key);
        }
    }
}
