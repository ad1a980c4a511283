// The round, one layout for the nine levels 7 to 15 (see the design's section The round).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Kit;

public static partial class Scenes
{
    /// <summary>
    /// Model makes one prefab for each of these eight names, in this order. The same array goes to
    /// every ItemType and ThrownItem, so an index names the same model in each of them.
    /// </summary>
    static readonly string[] ModelNames =
        { "Rocket", "Softball", "Giant Pill", "Boomerang", "Bouncy Ball", "Watermelon", "Watermelon Chunk", "Pill Bottle" };

    /// <summary>
    /// Prefabs, camera, arena, players and props are built first, then the UI. The GameManager's
    /// fields are wired last, once every object they point to exists.
    /// </summary>
    static void Round()
    {
        var events = EventSystem();
        // Made first, so that its Start (which turns players 3 and 4 off) runs before the others.
        var gameManager = Add<GameManager>(Obj("GameManager"));
        var audio = Obj("Audio");
        // There are seven sources, each on its own child of "Audio". Their order matters: later
        // code picks them by index (1 for the clock, 2 for checkout, 6 for the shrine), and the
        // final loop pairs them with the GameManager's audio fields.
        var sounds = new[] { "Music", "Clock", "Checkout Sound", "Booze Event", "Energy Drink Event", "Sales Event", "Shrine Sound" }
            .Select(n => Add<AudioSource>(Obj(n, audio))).ToArray();

        // Prefabs, under an inactive root so that they never wake.
        var prefabs = Inactive(Obj("Prefabs"));
        var models = ModelNames.Select(n => Model(n, prefabs)).ToArray();
        var valuables = new[] { Model("Golden Burger", prefabs), Model("Diamond", prefabs) };
        var pickup = Obj("Pickup", prefabs);
        pickup.tag = "ItemPickup";
        Item(pickup, models, valuables);
        Add<SphereCollider>(pickup, "isTrigger", true, "radius", 0.5f);
        // The chunk is built first because the thrown item refers to it as its clone prefab. The
        // chunk itself is given no clone.
        var chunk = ThrownItem("Chunk", prefabs, pickup, null, models);
        var thrown = ThrownItem("Thrown Item", prefabs, pickup, chunk, models);
        var checkoutItem = Obj("Checkout Item", prefabs);
        Add<CheckoutItem>(checkoutItem);
        Item(checkoutItem, models, valuables);
        var shelfItem = Obj("Shelf Item", prefabs);
        Item(shelfItem, models, valuables);
        var shops = new[] { Obj("Shop A", prefabs), Obj("Shop B", prefabs) };
        var stands = new[] { Obj("Stand A", prefabs), Obj("Stand B", prefabs) };

        var rig = Obj("Camera Rig");
        var cameraObject = Obj("Main Camera", rig);
        cameraObject.tag = "MainCamera";
        // This pitches the camera 60 degrees about its x axis. The camera is a child of the rig
        // that carries CameraController.
        cameraObject.transform.localRotation = Quaternion.Euler(60, 0, 0);
        var camera = Add<Camera>(cameraObject, "orthographic", true);
        Add<CameraResolution>(cameraObject);
        // The four image effects are present but start disabled.
        Add<Blur>(cameraObject).enabled = false;
        Add<ScreenSpaceAmbientOcclusion>(cameraObject).enabled = false;
        Add<MotionBlur>(cameraObject).enabled = false;
        Add<Fisheye>(cameraObject).enabled = false;
        Add<CameraController>(rig, "_camera", camera);

        var floor = Obj("Floor");
        floor.layer = LayerMask.NameToLayer("Floor");
        // The floor is a 40 by 40 box, 1 high, centred at y -0.5, so its top face lies at y 0.
        Add<BoxCollider>(floor, "center", new Vector3(0, -0.5f, 0), "size", new Vector3(40, 1, 40));
        // Walls stand 15 from the centre and are 31 long, so each one reaches 15.5 either way and
        // overlaps its neighbours at the corners. A box centre of y 2 with height 4 spans y 0 to
        // 4.
        Wall("Wall N", new Vector3(0, 0, 15), new Vector3(31, 4, 1));
        Wall("Wall S", new Vector3(0, 0, -15), new Vector3(31, 4, 1));
        Wall("Wall E", new Vector3(15, 0, 0), new Vector3(1, 4, 31));
        Wall("Wall W", new Vector3(-15, 0, 0), new Vector3(1, 4, 31));

        Vector3[] starts = { new Vector3(-5, 0, -5), new Vector3(5, 0, -5), new Vector3(-5, 0, -8), new Vector3(5, 0, -8) };
        // Players are numbered 1 to 4 from the start positions' indices. All of them share the
        // "Checkout Sound" source, the thrown and pickup prefabs, and the rig's transform.
        var players = starts.Select((p, i) => Player(i + 1, p, gameManager, sounds[2], thrown, pickup, rig.transform)).ToArray();

        var checkout = Obj("Checkout", null, new Vector3(-5, 0, -10));
        checkout.tag = "Checkout";
        Add<Checkout>(checkout, "_checkoutItemPrefab", checkoutItem);
        Add<BoxCollider>(checkout, "isTrigger", true, "size", new Vector3(4, 4, 2));

        var shelves = new[] { Shelf("Shelf 1", new Vector3(-5, 0, 0), shelfItem), Shelf("Shelf 2", new Vector3(5, 0, 0), shelfItem) };
        Add<ShelfManager>(Obj("Shelf Manager"), "_shelvesArr", shelves, "_timeBetweenSpawns", 5f);
        // With no position given, this spawner sits at the origin, and its range runs from -10 to
        // 10 in both x and z.
        Spawner("Pickup Spawner", null, pickup, -10, 10, -10, 10);

        var shrine = Obj("Shrine", null, new Vector3(0, 0, 5));
        shrine.tag = "Shrine";
        var valuable = Inactive(Obj("Valuable", shrine));
        // Item must run before the next line, which fetches the ItemType that Item adds and marks
        // it Valuable.
        Item(valuable, models, valuables);
        Wire(valuable.GetComponent<ItemType>(), "_itemType", ItemTypesEnum.Valuable);
        // The shrine's capsule trigger starts disabled and its particles inactive. Its sound is
        // the seventh source, "Shrine Sound".
        Add<ValuableItemShrine>(shrine, "_timeBetweenSpawns", 30f, "_valuableItemPickup", valuable,
            "_possibleTypesArr", new[] { ValuableTypesEnum.GoldenBurger, ValuableTypesEnum.Diamond },
            "_timerBar", Image("Shrine Timer", shrine), "_timerText", Text("Shrine Text", shrine),
            "_collision", Add<CapsuleCollider>(shrine, "isTrigger", true, "radius", 1.5f, "height", 4f, "enabled", false),
            "_particles", Inactive(Obj("Particles", shrine)), "_valuableItemSpawnAdio", sounds[6]);

        var level = Obj("Level");
        // This makes one spawn point per x, all at z 12 under Level, named from 1. For example,
        // Spawns("Stand Spawn A", -12, -10) gives "Stand Spawn A 1" at (-12, 0, 12) and "Stand
        // Spawn A 2" at (-10, 0, 12).
        GameObject[] Spawns(string name, params float[] xs) =>
            xs.Select((x, i) => Obj(name + " " + (i + 1), level, new Vector3(x, 0, 12))).ToArray();
        Add<Level>(level, "Shops", shops, "Stands", stands, "ShopSpawns", Spawns("Shop Spawn", 10),
            "StandSpawns1", Spawns("Stand Spawn A", -12, -10), "StandSpawns2", Spawns("Stand Spawn B", -7, -5),
            "StandSpawns3", Spawns("Stand Spawn C", -2, 0), "StraightStandSpawns", Spawns("Straight Stand Spawn", 5));
        Add<TurnFan>(Obj("Fan"), "_turnSpeed", 90f);

        // Sales zones, each with its confetti and a spawner over it.
        Vector3[] zones = { new Vector3(-8, 0, 8), new Vector3(8, 0, 8), new Vector3(0, 0, -4) };
        for (int i = 0; i < 3; i++)
        {
            string n = " " + (i + 1);
            // The GameManager field names are built from the loop index, so zone i + 1 fills the
            // _zone, _confetti and _eventSpawner fields with that number. The zone, its confetti
            // and its spawner all start inactive.
            Wire(gameManager, "_zone" + (i + 1), Inactive(Obj("Zone" + n, null, zones[i])));
            Wire(gameManager, "_confetti" + (i + 1), Inactive(Obj("Confetti" + n, null, zones[i])));
            // Each sale spawner covers 2 units on either side of its zone. For example, zone 1 at
            // (-8, 0, 8) spawns over x -10 to -6 and z 6 to 10.
            var spawner = Spawner("Sale Spawner" + n, zones[i], pickup, zones[i].x - 2, zones[i].x + 2, zones[i].z - 2, zones[i].z + 2);
            Wire(gameManager, "_eventSpawner" + (i + 1), Inactive(spawner));
        }

        var canvas = Obj("Canvas");
        var controlSelection = Obj("Control Selection", canvas);
        // This is the same settings menu as the settings scene, but with closeToMain false. Its
        // Back button hides it through the game manager instead of changing scene, and WireBack
        // runs only after Back exists.
        var settings = SettingsMenu(controlSelection, events, gameManager, false);
        Button("Back", settings.gameObject, gameManager.DeactivateSettingsMenu);
        WireBack(settings);
        Button("Play", controlSelection, gameManager.StartGame);
        // Each scheme button calls its own player's setter with a zero-based value, from 0 for P1
        // to 3 for P4.
        var schemes = new[]
        {
            Button("P1 Scheme", controlSelection, () => gameManager.SetControlSchemeP1(0)),
            Button("P2 Scheme", controlSelection, () => gameManager.SetControlSchemeP2(1)),
            Button("P3 Scheme", controlSelection, () => gameManager.SetControlSchemeP3(2)),
            Button("P4 Scheme", controlSelection, () => gameManager.SetControlSchemeP4(3))
        };
        var inGame = Obj("In-Game UI", canvas);
        var scores = Enumerable.Range(1, 4).Select(i => TextMesh("Score P" + i, inGame)).ToArray();
        var clock = Image("Clock", inGame);
        var pointer = Obj("Time Pointer", clock.gameObject);
        var eventText = Text("Event Text", inGame);
        var popup = Inactive(Image("Event Popup", inGame).gameObject);
        var warning = Inactive(Obj("Warning Signs", inGame));
        var winMenu = Inactive(Obj("Win Menu", canvas));
        var winner = Image("Winner", winMenu);
        var pauseMenu = Inactive(Obj("Pause Menu", canvas));
        var pause = Add<PauseMenu>(pauseMenu, "_eventSystem", events, "_selectedColor", Color.yellow);
        var pauseButtons = new[]
        {
            Button("Controls Info", pauseMenu, gameManager.ToggleControlsInfo),
            Button("Change Controls", pauseMenu, gameManager.OpenControlMenu),
            Button("Events", pauseMenu, gameManager.ToggleEvents),
            Button("Main Menu", pauseMenu, () => gameManager.ChangeLevel(0)),
            Button("Quit", pauseMenu, gameManager.Quit)
        };
        // Hover ids follow the array order, from Controls Info at 0 to Quit at 4.
        for (int i = 0; i < pauseButtons.Length; i++)
        {
            int id = i;
            Hover(pauseButtons[i], () => pause.MouseHoverOver(id), pause.MouseExit);
        }
        Wire(pause, "_buttons", pauseButtons);
        var controlsInfo = Inactive(Obj("Controls Info", canvas));
        // Inactive takes and returns a GameObject, so the Image is fetched back from it. Each
        // image gets a sprite with the same name as its object.
        Image EventImage(string n) => Inactive(Image(n, canvas, new Sprite(n)).gameObject).GetComponent<Image>();

        Wire(gameManager, "_isSimple", false);
        Wire(gameManager, "_controlSelection", true);
        Wire(gameManager, "_startTime", 60f);
        Wire(gameManager, "_timeBetweenEvents", 30);
        Wire(gameManager, "_eventDurationTime", 10f);
        Wire(gameManager, "_rankingScene", 6);
        Wire(gameManager, "_endScene", 16);
        Wire(gameManager, "_winMenu", winMenu);
        Wire(gameManager, "_pauseMenu", pauseMenu);
        Wire(gameManager, "_scoreTextArr", scores);
        Wire(gameManager, "_playersScoreImage", winner);
        // "Nobody" comes first, so entry n holds the sprite named "Player n".
        Wire(gameManager, "_playerScoreImages", Sprites("Nobody", "Player 1", "Player 2", "Player 3", "Player 4"));
        Wire(gameManager, "_clockTickSource", sounds[1]);
        Wire(gameManager, "_clockImg", clock.gameObject);
        Wire(gameManager, "_controlSelectionUI", controlSelection);
        Wire(gameManager, "_inGameUI", inGame);
        Wire(gameManager, "_controlsInfoUI", controlsInfo);
        Wire(gameManager, "_controlButtonArr", schemes);
        Wire(gameManager, "_eventText", eventText);
        Wire(gameManager, "_settingsMenu", settings);
        Wire(gameManager, "_warningSigns", warning);
        Wire(gameManager, "_eventPopup", popup);
        Wire(gameManager, "_imgSalesZone1", EventImage("Sales Zone 1"));
        Wire(gameManager, "_imgSalesZone2", EventImage("Sales Zone 2"));
        Wire(gameManager, "_imgSalesZone3", EventImage("Sales Zone 3"));
        Wire(gameManager, "_imgEnergyDrink", EventImage("Energy Drink"));
        Wire(gameManager, "_imgDrunk", EventImage("Drunk"));
        Wire(gameManager, "_camera", cameraObject);
        Wire(gameManager, "_timePointer", pointer);
        Wire(gameManager, "_playerArr", players);
        // These names pair by index with the seven sources made at the start. For example,
        // sounds[3], "Booze Event", goes to _boozeEventAudio.
        string[] audioFields = { "_music", "_clock", "_checkOut", "_boozeEventAudio", "_energyDrinkEventAudio", "_salesEventAudio", "_shrineAudio" };
        for (int i = 0; i < audioFields.Length; i++) Wire(gameManager, audioFields[i], sounds[i]);
    }

    /// <summary>A model prefab: a named mesh and five materials.</summary>
    static GameObject Model(string name, GameObject prefabs)
    {
        var model = Obj(name + " Model", prefabs);
        Add<MeshFilter>(model, "sharedMesh", new Mesh(name));
        // Each model gets five new materials of its own, "Rocket 1" to "Rocket 5" for the rocket.
        Add<MeshRenderer>(model, "sharedMaterials", Enumerable.Range(1, 5).Select(i => new Material(name + " " + i)).ToArray());
        return model;
    }

    /// <summary>ItemType with the models, and a mesh to swap.</summary>
    static void Item(GameObject go, GameObject[] models, GameObject[] valuables)
    {
        Add<MeshFilter>(go);
        Add<MeshRenderer>(go);
        // ItemType is added last, so the MeshFilter and MeshRenderer are already on the object
        // when it arrives.
        Add<ItemType>(go, "_modelsArr", models, "_valuableModelsArr", valuables);
    }

    static GameObject ThrownItem(string name, GameObject prefabs, GameObject pickup, GameObject clone, GameObject[] models)
    {
        var item = Obj(name, prefabs);
        item.tag = "ThrownItem";
        Add<ThrownItem>(item, "_pickupPrefab", pickup, "_prefabClone", clone, "_modelsArr", models);
        Add<MeshFilter>(item);
        Add<MeshRenderer>(item);
        // Gravity is off on the thrown item's Rigidbody, as it is on the burger top.
        Add<Rigidbody>(item, "useGravity", false);
        Add<SphereCollider>(item, "radius", 0.3f);
        return item;
    }

    static void Wall(string name, Vector3 position, Vector3 size)
    {
        var wall = Obj(name, null, position);
        wall.layer = LayerMask.NameToLayer("Obstacle");
        Add<BoxCollider>(wall, "center", new Vector3(0, 2, 0), "size", size);
    }

    static Shelf Shelf(string name, Vector3 position, GameObject shelfItem)
    {
        var shelf = Obj(name, null, position);
        shelf.tag = "Shelf";
        // There are seven kinds, covering every model except Watermelon Chunk, and each gets the
        // same spawn chance of 1.
        var kinds = new[] { ItemTypesEnum.Rocket, ItemTypesEnum.Softball, ItemTypesEnum.GiantPill, ItemTypesEnum.Boomerang,
            ItemTypesEnum.BouncyBall, ItemTypesEnum.Watermelon, ItemTypesEnum.PillBottle };
        return Add<Shelf>(shelf, "_trigger", Add<BoxCollider>(shelf, "isTrigger", true, "size", new Vector3(2, 4, 2), "enabled", false),
            "_itemTypesArr", kinds, "_itemSpawnChanceArr", kinds.Select(_ => 1f).ToArray(), "_pickupPrefab", shelfItem);
    }

    static GameObject Spawner(string name, Vector3? position, GameObject pickup, float minX, float maxX, float minZ, float maxZ)
    {
        var spawner = Obj(name, null, position);
        // Each spawner from this helper spawns only the Default type, with 3 as its time between
        // spawns.
        Add<RandomPickupSpawner>(spawner, "_PickupPrefab", pickup, "_itemTypesToSpawnArr", new[] { ItemTypesEnum.Default },
            "_minX", minX, "_maxX", maxX, "_minZ", minZ, "_maxZ", maxZ, "_timeBetweenSpawns", 3f);
        return spawner;
    }

    static GameObject Player(int number, Vector3 position, GameManager gameManager, AudioSource checkoutSound,
        GameObject thrown, GameObject pickup, Transform rig)
    {
        var player = Obj("Player " + number, null, position);
        player.tag = "Player";
        var controller = Add<CharacterController>(player, "center", new Vector3(0, 1, 0), "height", 2f, "radius", 0.5f);
        Add<SphereCollider>(player, "isTrigger", true, "center", new Vector3(0, 1, 0), "radius", 1f);
        Add<TrailRenderer>(Obj("Trail", player), "enabled", false);
        var arrow = Obj("Arrow", player);
        var dash = Image("Dash", player);
        var crown = Inactive(Obj("Crown", player));
        var stars = Inactive(Obj("Stun Stars", player));
        var progress = Image("Shrine Progress", player);
        Inactive(progress.gameObject);
        // There are ten cart item slots, all inactive at start, like the crown, the stun stars and
        // the shrine progress image.
        var carts = Enumerable.Range(1, 10).Select(i => Inactive(Obj("Cart Item " + i, player))).ToArray();
        var animals = new GameObject[4];
        var animators = new Animator[4];
        // There are three hats under each of four animals, at index a * 3 + h. For example, animal
        // 2's third hat is at 1 * 3 + 2 = 5.
        var hats = new GameObject[12];
        for (int a = 0; a < 4; a++)
        {
            animals[a] = Obj("Animal " + (a + 1), player);
            animators[a] = Add<Animator>(animals[a]);
            for (int h = 0; h < 3; h++) hats[a * 3 + h] = Inactive(Obj("Hat " + (h + 1), animals[a]));
        }
        var animation = Add<CharacterAnimation>(player);
        // _playerId is zero-based (number - 1), while _playerNumber below keeps the 1-based
        // number.
        Add<PlayerAppearance>(player, "_hats", hats, "_animals", animals, "_playerId", number - 1,
            "_animationScript", animation, "_animalAnimators", animators);
        Add<Player>(player, "_playerNumber", number, "_isUsingSimpleThrowing", false, "_gameManager", gameManager, "_audioSource", checkoutSound,
            "_controller", controller, "_thrownItemPrefab", thrown, "_pickupPrefab", pickup, "_cam", rig,
            "_cartItemsArr", carts, "_directionArrow", arrow, "_crown", crown, "_stunStars", stars,
            "_radialProgressImage", progress, "_arrowImage", dash);
        return player;
    }
}
