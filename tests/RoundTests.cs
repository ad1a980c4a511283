/*
 * Drives whole rounds through the RoundDrive helpers, which are imported statically so Start, P,
 * Player, Hold, Give, Items and the rest read unqualified. Each test covers one job of the round,
 * from control selection and pausing through movement, shelves, checkout, shrine, throws and
 * events to audio, camera and cosmetics. Tests either load scene 7 directly with preset prefs or
 * call Start, then advance with Engine.Step for one 60 Hz frame or Engine.Run for a span of
 * seconds. Assertions read scene objects by name, so renaming a prefab or UI object breaks them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static RoundDrive;

/// <summary>One test a job of the round (jobs 8 to 20 of the design).</summary>
public class RoundTests
{
    [Fact]
    public void RoundStartsWithControlsFromPrefsAndTheControlSelectionUntilPlay()
    {
        // Scene 7 loads with preset control prefs, and the round stays frozen at time scale 0 with
        // no score UI until Play is clicked.
        Drive.Load(7, ("P3Controls", 1), ("P4Controls", 2));
        Assert.Equal(0f, Time.timeScale);
        Assert.Null(GameObject.Find("Score P1"));
        Assert.Equal(Player.ControlScheme.Controller1, Player(2).UsedControlScheme);
        Assert.Equal(Player.ControlScheme.Controller2, Player(3).UsedControlScheme);
        Assert.Null(P(4));

        // A right press on the hovered P4 row changes that player's scheme before Play, and the
        // later asserts show the choice is both applied and saved to prefs.
        Host.Hover("P4 Controls");
        Drive.Press("Menu_Hor", 1);
        Host.Click("Play");
        Engine.Step(1f / 60f);

        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("Control Selection"));
        Assert.NotNull(GameObject.Find("Score P4"));
        Assert.Equal(Player.ControlScheme.Controller3, Player(4).UsedControlScheme);
        Assert.Equal(1, PlayerPrefs.GetInt("P4Controls"));
    }

    [Fact]
    public void ClockRunsOutToTheWinMenuWithTheLeaderAndSelectLoadsTheRanking()
    {
        // The round lasts 30 seconds, and player 2 is given a 5-point lead so the winner is known.
        var gameManager = Start(("RoundLength", 30), ("Rounds", 3));
        gameManager.AddPoints(2, 5);
        Engine.Run(15f);
        // Halfway through the 30-second round the pointer stands at half a turn, 180 degrees.
        Assert.Equal(180f, UiChild("In-Game UI", "Clock").transform.FindChild("Time Pointer").localEulerAngles.y, 0);
        Engine.Run(0.2f);
        // By 15.2 s the clock is hidden and its sound has played exactly once.
        Assert.False(UiChild("In-Game UI", "Clock").activeSelf);
        Assert.Equal(1, UiChild("Audio", "Clock").GetComponent<AudioSource>().PlayCount);

        // The total is now 30.2 s, just past the end of the round, so the win menu shows the
        // leader and freezes time.
        Engine.Run(15f);
        Assert.Equal("Player 2", Drive.Find<Image>("Winner").sprite.name);
        Assert.Equal(0f, Time.timeScale);
        Drive.Select();
        Assert.Equal(6, Engine.CurrentScene);
        // After Select, the saved scores are 0 and 5 and the round counter is 1.
        Assert.Equal(new[] { 0, 5, 1 }, new[] { "ScorePlayer1", "ScorePlayer2", "RoundNumber" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        Start();
        Input.PressKey(KeyCode.Escape);
        Engine.Step(1f / 60f);
        Assert.NotNull(GameObject.Find("Pause Menu"));
        Assert.Equal(0f, Time.timeScale);
        // While paused, holding forward for half a second must leave the player's z unchanged.
        float z = P(1).transform.position.z;
        Hold("Keyboard_Vertical", 1, 0.5f);
        Assert.Equal(z, P(1).transform.position.z);

        Input.PressKey(KeyCode.Escape);
        Engine.Step(1f / 60f);
        Assert.Null(GameObject.Find("Pause Menu"));
        Assert.Equal(1f, Time.timeScale);

        // Pausing again, moving down two entries and selecting opens a menu containing the P1
        // Controls row.
        Input.PressKey(KeyCode.Escape);
        Drive.Press("Menu_Ver", -1);
        Drive.Press("Menu_Ver", -1);
        Drive.Select();
        Assert.NotNull(GameObject.Find("P1 Controls"));
    }

    [Fact]
    public void KeyboardMovesDashesAndAimsAndAControllerMovesItsPlayer()
    {
        Start();
        Hold("Keyboard_Vertical", 1, 1f);
        Assert.InRange(P(1).transform.position.z, -0.2f, 0f);
        Assert.Equal(new Vector3(0, 0, 1), P(1).transform.forward);

        // The trail is enabled while charging; the position after release is far beyond the plain
        // walk above, which shows the dash.
        Input.SetAxis("Keyboard_Charge", 1);
        Engine.Run(0.1f);
        Assert.True(GameObject.Find("Trail").GetComponent<TrailRenderer>().enabled);
        Engine.Run(0.2f);
        Input.SetAxis("Keyboard_Charge", 0);
        Assert.InRange(P(1).transform.position.z, 2.3f, 2.7f);

        // With the mouse at x = 1920 the aim arrow must point almost straight along +x.
        Input.mousePosition = new Vector3(1920, 540, 0);
        Engine.Step(1f / 60f);
        var arrow = P(1).transform.FindChild("Arrow");
        Assert.True(arrow.forward.x > 0.9f);

        Hold("Controller1_LeftStickVertical", -1, 1f);
        Assert.InRange(P(2).transform.position.z, -0.2f, 0.01f);
    }

    [Fact]
    public void ShelvesFilledByTheManagerAreTakenAndPickupsFillTheCart()
    {
        Start();
        // By 10.1 s both shelves hold an item.
        Engine.Run(10.1f);
        Assert.True(Drive.Find<Shelf>("Shelf 1").HasItem && Drive.Find<Shelf>("Shelf 2").HasItem);
        int before = Items(1);
        Hold("Keyboard_Vertical", 1, 1f);
        Assert.False(Drive.Find<Shelf>("Shelf 1").HasItem);
        Assert.Equal(before + 1, Items(1));

        // This tops player 1 up to the next multiple of three items: with 1 item it gives 2, and
        // with 3 it gives another 3.
        Give(1, ItemTypesEnum.Default, 3 - Items(1) % 3);
        Assert.True(P(1).transform.FindChild("Cart Item 1").gameObject.activeSelf);
        Hold("Keyboard_Vertical", -1, 1f);
        // The shelf emptied above is filled again within these 4 seconds.
        Engine.Run(4f);
        Assert.True(Drive.Find<Shelf>("Shelf 1").HasItem);
    }

    [Fact]
    public void CheckoutTurnsItemsIntoPointsFlyingItemsAndTheCrown()
    {
        Start();
        Give(1, ItemTypesEnum.Softball);
        Give(1, ItemTypesEnum.Valuable, 1, ValuableTypesEnum.Diamond);
        // The test walks back into checkout. After 0.25 s the score shows 25, a flying checkout
        // item exists and the crown is on.
        Hold("Keyboard_Vertical", -1, 0.7f);
        Engine.Run(0.25f);
        Assert.Equal("25", Drive.Find<TextMesh>("Score P1").text);
        Assert.NotNull(GameObject.Find("Checkout Item(Clone)"));
        Assert.True(P(1).transform.FindChild("Crown").gameObject.activeSelf);
        // The score reaches 30 later than the first 25, and the flying item is gone within another
        // 1.5 s.
        Engine.Run(0.3f);
        Assert.Equal("30", Drive.Find<TextMesh>("Score P1").text);
        Engine.Run(1.5f);
        Assert.Null(GameObject.Find("Checkout Item(Clone)"));
    }

    [Fact]
    public void ShrineCountsDownThenGivesItsValuableAfterThreeSecondsOnIt()
    {
        Start();
        // At 12.6 s the shrine text shows 17 s left; by 30.1 s it is active and its valuable
        // exists.
        Engine.Run(12.6f);
        Assert.Equal("Shrine Time Left : 17s", Drive.Find<Text>("Shrine Text").text);
        Engine.Run(17.5f);
        Assert.Equal("! Currently Active !", Drive.Find<Text>("Shrine Text").text);
        Assert.NotNull(GameObject.Find("Valuable"));

        Hold("Keyboard_Vertical", 1, 2f);
        Hold("Keyboard_Horizontal", 1, 1f);
        // Standing on the shrine for 2.5 s gives nothing and 3.1 s gives one valuable, so the hold
        // needed is three seconds.
        Engine.Run(2.5f);
        Assert.Equal(0, Valuables(1));
        Engine.Run(0.6f);
        Assert.Equal(1, Valuables(1));
        Assert.Null(GameObject.Find("Valuable"));
    }

    [Fact]
    public void AThrownItemStunsTheOtherPlayerAndSpillsItsItems()
    {
        Start();
        // The spawner is switched off so that every counted pickup clone comes from the spill.
        GameObject.Find("Pickup Spawner").SetActive(false);
        Give(2, ItemTypesEnum.Default, 6);
        Give(1, ItemTypesEnum.Softball);
        Engine.Run(0.3f);
        Throw(P(2).transform.position);
        Assert.NotNull(GameObject.Find("Thrown Item(Clone)"));
        Engine.Run(0.6f);

        Assert.True(P(2).transform.FindChild("Stun Stars").gameObject.activeSelf);
        // Of player 2's 6 items, 1 remains and 5 lie as pickups. The counts still hold 3 s later,
        // so nothing is re-collected during the stun.
        Assert.Equal(1, Items(2));
        Assert.Null(GameObject.Find("Thrown Item(Clone)"));
        Engine.Run(3f);
        Assert.Equal(1, Items(2));
        Assert.Equal(5, Engine.ActiveObjects().Count(g => g.name == "Pickup(Clone)"));
    }

    [Fact]
    public void AnEventStartsAfterItsWarningAndEndsTenSecondsLater()
    {
        // With events enabled, the warning appears by 28.7 s, the popup by 30.7 s, and all effects
        // are gone 10.1 s after that.
        var gameManager = Start(("Events", 1));
        Engine.Run(28.7f);
        Assert.NotNull(GameObject.Find("Warning Signs"));
        Engine.Run(2f);
        Assert.NotNull(GameObject.Find("Event Popup"));
        Engine.Run(10.1f);
        Assert.Null(GameObject.Find("Event Popup"));
        // The end of the event must clear both player modifiers and switch the fisheye back off.
        Assert.False(Player(1)._isInverted || Player(1)._isHighSpeed);
        Assert.False(GameObject.Find("Main Camera").GetComponent<Fisheye>().enabled);
    }

    [Fact]
    public void SoundSettingsComeFromPrefsAndF1ToF4SwitchTheImageEffects()
    {
        // With mute value 1 the music is muted but the checkout sound is not, and the two volumes
        // come straight from prefs.
        Start(("VolumeMute", 1), ("MusicVolume", 0.3f), ("EffectVolume", 0.7f));
        Engine.Step(1f / 60f);
        var music = UiChild("Audio", "Music").GetComponent<AudioSource>();
        var checkout = UiChild("Audio", "Checkout Sound").GetComponent<AudioSource>();
        Assert.True(music.mute && !checkout.mute);
        Assert.Equal(new[] { 0.3f, 0.7f }, new[] { music.volume, checkout.volume });

        var camera = GameObject.Find("Main Camera");
        // One press each of F1 to F4 within a single frame must leave all four camera effects
        // enabled.
        foreach (var key in new[] { KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4 }) Input.PressKey(key);
        Engine.Step(1f / 60f);
        Assert.True(camera.GetComponent<Blur>().enabled && camera.GetComponent<ScreenSpaceAmbientOcclusion>().enabled
            && camera.GetComponent<MotionBlur>().enabled && camera.GetComponent<Fisheye>().enabled);
    }

    [Fact]
    public void LevelHasAShopAtTheShopSpawnAndStandsAtTheStandSpawns()
    {
        Drive.Load(7);
        // Single fails if no shop clone or more than one is spawned.
        var shop = Engine.ActiveObjects().Single(g => g.name.StartsWith("Shop") && g.name.EndsWith("(Clone)"));
        Assert.Equal(new Vector3(10, 0, 12), shop.transform.position);
        Assert.Equal(7, Engine.ActiveObjects().Count(g => g.name.StartsWith("Stand") && g.name.EndsWith("(Clone)")));
    }

    [Fact]
    public void CameraFramesThePlayersInSixteenByNineAndTheFanTurns()
    {
        Drive.Load(7);
        Screen.width = 1440;
        Engine.LoadScene(7);
        Host.Click("Play");
        Engine.Run(1f);
        var camera = Drive.Find<Camera>("Main Camera");
        // The viewport keeps 0.75 of the height and starts at 0.125, half of the 0.25 that is
        // left, so the bars above and below are equal.
        Assert.Equal(0.75f, camera.rect.height, 3);
        Assert.Equal(0.125f, camera.rect.y, 3);
        Assert.Equal(7 * 0.707f, camera.orthographicSize, 2);
        // The point 5 orthographic sizes ahead of the rig must be the origin shifted to z = -5.
        Vector3 focus = GameObject.Find("Camera Rig").transform.position + camera.transform.forward * 7 * 0.707f * 5;
        Assert.Equal(new Vector3(0, 0, -5), focus);
        Assert.Equal(90f, GameObject.Find("Fan").transform.localEulerAngles.y, 0);
    }

    [Fact]
    public void PlayersWearTheirSavedHatAndAnimalAndAnimateWithTheirSpeed()
    {
        Start(("player1hat", 2), ("player1animal", 1));
        var animal = P(1).transform.FindChild("Animal 2");
        Assert.True(animal.gameObject.activeSelf && !P(1).transform.FindChild("Animal 1").gameObject.activeSelf);
        Assert.True(animal.FindChild("Hat 2").gameObject.activeSelf && !animal.FindChild("Hat 1").gameObject.activeSelf);

        Hold("Keyboard_Vertical", 1, 0.5f);
        Input.SetAxis("Keyboard_Vertical", 1);
        Engine.Step(1f / 60f);
        var animator = animal.GetComponent<Animator>();
        // At full forward input the animator speed parameter is 5 / 7.5, about 0.67, with playback
        // at 0.5; once input stops, they drop to 0 and 0.1.
        Assert.Equal(5f / 7.5f, animator.GetFloat("speed"), 2);
        Assert.Equal(0.5f, animator.speed, 2);

        Input.SetAxis("Keyboard_Vertical", 0);
        Engine.Run(0.1f);
        Assert.Equal(0f, animator.GetFloat("speed"));
        Assert.Equal(0.1f, animator.speed, 2);
    }
}
