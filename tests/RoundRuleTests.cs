/*
 * Checks the rules of a round in scene 7, started through RoundDrive.Start, which loads the scene
 * and clicks Play. GameManager cases cover scoring and the leader's crown, the winner, the clock,
 * the pause menu, timed events and muting; Player cases cover random item choice, hits, spills and
 * the giant pill; ThrownItem cases throw one item from player 1 and follow it; Pickup cases cover
 * models, shelves, spawn timing, the shrine and shop placement. Private fields are read and set by
 * name through Drive.Field, Drive.SetField and Drive.Call, so renaming one breaks these cases only
 * when they run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static RoundDrive;

public class GameManagerRuleTests
{
    /// <summary>
    /// A player leads when its Crown child is active.
    /// </summary>
    static bool Crown(int player) => P(player).transform.FindChild("Crown").gameObject.activeSelf;

    [Fact]
    public void FirstScorerLeadsAndTheLeadChangesOnlyOnAHigherScore()
    {
        var gameManager = Start();
        // Player 2's -5 earns no crown; player 1's +1 does, and falling back to 0 keeps it.
        gameManager.AddPoints(2, -5);
        Assert.False(Crown(2));
        gameManager.AddPoints(1, 1);
        gameManager.AddPoints(1, -1);
        Assert.True(Crown(1));
        // Player 2 reaches 1 against 0 and takes the crown; player 1 then only ties at 1, so the
        // crown stays.
        gameManager.AddPoints(2, 6);
        Assert.True(Crown(2) && !Crown(1));
        gameManager.AddPoints(1, 1);
        Assert.True(Crown(2) && !Crown(1));
        // Player 2 falls to -1; after the call for player 5 the crown is with player 1, at 1.
        gameManager.AddPoints(2, -2);
        gameManager.AddPoints(5, 10);
        Assert.True(Crown(1) && !Crown(2));
        Assert.Equal(new[] { "1", "-1" }, new[] { "Score P1", "Score P2" }.Select(n => Drive.Find<TextMesh>(n).text));
    }

    [Fact]
    public void CheckWinnerNamesTheStrictLeaderAndKeepsTheLeaderOnATie()
    {
        var gameManager = Start();
        // 3 beats 2, so player 3 wins; player 1's later 3 only ties and player 3 stays the winner.
        // Setting _time to 0 ends the round on the next frame.
        gameManager.AddPoints(1, 2);
        gameManager.AddPoints(3, 3);
        gameManager.CheckWinner();
        Assert.Equal(3, Drive.Field<int>(gameManager, "_winningPlayer"));
        gameManager.AddPoints(1, 1);
        gameManager.CheckWinner();
        Drive.SetField(gameManager, "_time", 0f);
        Engine.Step(1f / 60f);
        Assert.Equal("Player 3", Drive.Find<Image>("Winner").sprite.name);
    }

    [Fact]
    public void TheLastRoundEndsInTheEndScene()
    {
        // RoundNumber 1 of 2 rounds makes this the last; with no points the winner image is
        // Nobody, and select goes to scene 16.
        Start(("RoundLength", 30), ("Rounds", 2), ("RoundNumber", 1));
        Engine.Run(30.1f);
        Assert.Equal("Nobody", Drive.Find<Image>("Winner").sprite.name);
        Drive.Select();
        Assert.Equal(16, Engine.CurrentScene);
    }

    [Fact]
    public void ClockFlashesEightTimesFromFifteenSecondsAndTicksFaster()
    {
        Start(("RoundLength", 30));
        var clock = UiChild("In-Game UI", "Clock");
        var ticks = UiChild("Audio", "Clock").GetComponent<AudioSource>();
        int flashes = 0;
        bool shown = clock.activeSelf;
        // Frame n is n/60 s in, so 894 is 14.9 s, 957 is 15.95 s and 963 is 16.05 s: no tick by
        // 14.9 s, the first by 15.95 s, and the second within the next 0.1 s.
        for (int frame = 1; frame <= 30 * 60; frame++)
        {
            Engine.Step(1f / 60f);
            // Each change of the clock's activeSelf counts once; eight changes end with it shown.
            if (clock.activeSelf != shown) flashes++;
            shown = clock.activeSelf;
            if (frame == 894) Assert.Equal(0, ticks.PlayCount);
            if (frame == 957) Assert.Equal(1, ticks.PlayCount);
            if (frame == 963) Assert.Equal(2, ticks.PlayCount);
        }
        Assert.Equal(8, flashes);
        Assert.True(shown);
    }

    [Fact]
    public void PauseMenuButtonsShowControlsChangeControlsSwitchEventsAndLeave()
    {
        // Escape opens the pause menu, Controls Info replaces it, a second Escape does nothing
        // there, and Keypad0 returns to the pause menu.
        var gameManager = Start(("Events", 1));
        Input.PressKey(KeyCode.Escape);
        Engine.Step(1f / 60f);
        Host.Click("Controls Info");
        Engine.Step(1f / 60f);
        Assert.True(UiChild("Canvas", "Controls Info").activeSelf);
        Assert.Null(GameObject.Find("Pause Menu"));
        Input.PressKey(KeyCode.Escape);
        Engine.Step(1f / 60f);
        Assert.Null(GameObject.Find("Pause Menu"));
        Input.PressKey(KeyCode.Keypad0);
        Engine.Step(1f / 60f);
        Assert.False(UiChild("Canvas", "Controls Info").activeSelf);
        Assert.NotNull(GameObject.Find("Pause Menu"));

        // With Events 1 saved, one click turns _events off.
        Host.Click("Events");
        Assert.False(Drive.Field<bool>(gameManager, "_events"));
        // Control selection stops time; Back returns to the pause menu, and Play from control
        // selection resumes at time scale 1.
        Host.Click("Change Controls");
        Assert.NotNull(GameObject.Find("Control Selection"));
        Assert.Equal(0f, Time.timeScale);
        Host.Click("Back");
        Assert.Null(GameObject.Find("Control Selection"));
        Assert.NotNull(GameObject.Find("Pause Menu"));
        Host.Click("Change Controls");
        Assert.NotNull(GameObject.Find("P1 Controls"));
        Host.Click("Play");
        Assert.Equal(1f, Time.timeScale);
        Input.PressKey(KeyCode.Escape);
        Engine.Step(1f / 60f);
        // Quit and then Main Menu leave Application.HasQuit set and scene 0 loaded.
        Host.Click("Quit");
        Host.Click("Main Menu");
        Engine.Step(1f / 60f);
        Assert.True(Application.HasQuit);
        Assert.Equal(0, Engine.CurrentScene);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void EachEventHasItsEffectsUntilItsTimeRunsOut(int type)
    {
        var gameManager = Start(("Events", 1));
        // _eventType is written by reflection, and Enum.ToObject turns the case number into the
        // field's enum type.
        var eventType = gameManager.GetType().GetField("_eventType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        eventType.SetValue(gameManager, Enum.ToObject(eventType.FieldType, type));
        // Setting _isEventActive and calling PickEvent starts the event of the chosen type; its
        // popup is checked once the half-second forward hold ends.
        Drive.SetField(gameManager, "_isEventActive", true);
        gameManager.PickEvent();
        var camera = GameObject.Find("Main Camera");
        var trail = P(1).transform.FindChild("Trail").GetComponent<TrailRenderer>();
        float z = P(1).transform.position.z;
        Hold("Keyboard_Vertical", 1, 0.5f);
        // moved is the z change over 0.5 s of holding forward.
        float moved = P(1).transform.position.z - z;
        Assert.NotNull(GameObject.Find("Event Popup"));
        switch (type)
        {
            case 0:
                // Zone, confetti and sale spawner share the number that the popup names.
                int zone = Drive.Field<int>(gameManager, "_activeZone");
                Assert.Equal("Sales Zone " + zone, Drive.Find<Image>("Event Popup").sprite.name);
                Assert.All(new[] { "Zone ", "Confetti ", "Sale Spawner " }, n => Assert.NotNull(GameObject.Find(n + zone)));
                break;
            case 1:
                Assert.True(camera.GetComponent<Fisheye>().enabled && camera.GetComponent<Blur>().enabled);
                // Inverted controls carry a forward hold more than 2 units backwards.
                Assert.True(moved < -2f);
                break;
            case 2:
                Assert.True(camera.GetComponent<MotionBlur>().enabled && trail.enabled);
                // High speed covers more than 3.5 units in the half second.
                Assert.True(moved > 3.5f);
                break;
        }

        // 0.5 s of holding plus 9.6 s puts the check at about 10.1 s, after the event has ended.
        Engine.Run(9.6f);
        Assert.Null(GameObject.Find("Event Popup"));
        // The ?? chain yields the first object found, so null means none of the four exist.
        Assert.Null(GameObject.Find("Zone 1") ?? GameObject.Find("Zone 2") ?? GameObject.Find("Zone 3") ?? GameObject.Find("Sale Spawner 1"));
        // All three camera effects and the trail are off again.
        Assert.False(camera.GetComponent<Fisheye>().enabled || camera.GetComponent<Blur>().enabled || camera.GetComponent<MotionBlur>().enabled || trail.enabled);
        Assert.False(Player(1)._isInverted || Player(1)._isHighSpeed);
    }

    [Fact]
    public void AnEventRunningWhileEventsAreOffRunsOutAndNoNewOneStarts()
    {
        // With Events 0 an event forced on still runs its course: present at 9.9 s, gone by 10.4
        // s, and 31 s more bring no other.
        var gameManager = Start(("Events", 0));
        Drive.SetField(gameManager, "_isEventActive", true);
        gameManager.PickEvent();
        Engine.Run(9.9f);
        Assert.NotNull(GameObject.Find("Event Popup"));
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("Event Popup"));
        Engine.Run(31f);
        Assert.Null(GameObject.Find("Event Popup"));
    }

    [Fact]
    public void MuteBitTwoMutesTheEffectsOnly()
    {
        // A VolumeMute of 2 leaves the music on and mutes each effect source listed; one frame
        // passes first.
        Start(("VolumeMute", 2));
        Engine.Step(1f / 60f);
        Assert.False(UiChild("Audio", "Music").GetComponent<AudioSource>().mute);
        Assert.All(new[] { "Clock", "Checkout Sound", "Booze Event", "Energy Drink Event", "Sales Event", "Shrine Sound" },
            n => Assert.True(UiChild("Audio", n).GetComponent<AudioSource>().mute));
    }
}

public class PlayerRuleTests
{
    [Fact]
    public void ItemsArePickedInProportionToTheKindsHeld()
    {
        Start();
        var player = Player(1);
        // Kind 1 holds 1 of the 4 items, so it should come up a quarter of the time; 4000 draws
        // have a spread of about 0.007, well inside 0.22 to 0.28.
        Drive.SetField(player, "_itemCountArr", new[] { 0, 1, 0, 0, 0, 0, 0, 3 });
        Drive.SetField(player, "_itemCount", 4);
        int rockets = Enumerable.Range(0, 4000).Count(_ => (int)Drive.Call(player, "FindRandomItemType") == 1);
        Assert.InRange(rockets / 4000f, 0.22f, 0.28f);
    }

    [Theory]
    [InlineData(ItemTypesEnum.Default, 1f, 1)]
    [InlineData(ItemTypesEnum.Softball, 0.8f, 1)]
    [InlineData(ItemTypesEnum.SmallPill, 0.5f, 2)]
    public void AHitSpillsItemsAndStunsByTheKindThatHit(ItemTypesEnum kind, float stun, int left)
    {
        Start();
        // The spawner is off, so every pickup counted is one spilled from player 2.
        GameObject.Find("Pickup Spawner").SetActive(false);
        Give(2, ItemTypesEnum.Rocket, 4);
        Player(2).GetHit(kind);
        // From 4 items a default or softball hit leaves 1 and a small pill leaves 2, spilling the
        // rest.
        Assert.Equal(left, Items(2));
        Assert.Equal(4 - left, Engine.ActiveObjects().Count(g => g.name == "Pickup(Clone)"));
        var stars = P(2).transform.FindChild("Stun Stars").gameObject;
        // The stars are still up 0.05 s short of the stun time and gone 0.05 s after it; a hit
        // inside the stun spills nothing.
        Engine.Run(stun - 0.05f);
        Assert.True(stars.activeSelf);
        int held = Items(2);
        Player(2).GetHit(kind);
        Assert.Equal(held, Items(2));
        Engine.Run(0.1f);
        Assert.False(stars.activeSelf);
    }

    [Fact]
    public void SpilledItemsLandOutOfTheHitPlayersReach()
    {
        Start();
        GameObject.Find("Pickup Spawner").SetActive(false);
        var player = Player(2);
        for (int trial = 0; trial < 30; trial++)
        {
            // Each trial resets six items and clears _isInvulnerable so the hit lands; after 0.3 s
            // player 2 still holds 1, so none of the five spilled came back to it.
            Drive.SetField(player, "_itemCountArr", new[] { 6, 0, 0, 0, 0, 0, 0, 0 });
            Drive.SetField(player, "_itemCount", 6);
            Drive.SetField(player, "_isInvulnerable", false);
            player.GetHit();
            Engine.Run(0.3f);
            Assert.Equal(1, Items(2));
            // ToList copies the matches before they are destroyed.
            foreach (var pickup in Engine.ActiveObjects().Where(g => g.name == "Pickup(Clone)").ToList()) UnityEngine.Object.Destroy(pickup);
        }
    }

    [Fact]
    public void AHitCanSpillAValuableWhileRegularItemsAreHeld()
    {
        Start();
        var player = Player(2);
        bool spilled = false;
        // Up to 20 hits are tried, stopping once one spills the valuable.
        for (int trial = 0; trial < 20 && !spilled; trial++)
        {
            Drive.SetField(player, "_itemCountArr", new[] { 3, 0, 0, 0, 0, 0, 0, 0 });
            Drive.SetField(player, "_itemCount", 3);
            Drive.SetField(player, "_valuableCountArr", new[] { 0, 1 });
            Drive.SetField(player, "_valuableItemCount", 1);
            Drive.SetField(player, "_isInvulnerable", false);
            player.GetHit();
            spilled = Valuables(2) == 0;
        }
        Assert.True(spilled);
    }

    [Fact]
    public void GiantPillEnlargesThePlayerForFiveSeconds()
    {
        Start();
        Player(2).GetHit(ItemTypesEnum.GiantPill);
        // The pill scales player 2 to 1.25 until between 4.9 and 5.1 s.
        Assert.Equal(Vector3.one * 1.25f, P(2).transform.localScale);
        Engine.Run(4.9f);
        Assert.Equal(Vector3.one * 1.25f, P(2).transform.localScale);
        Engine.Run(0.2f);
        Assert.Equal(Vector3.one, P(2).transform.localScale);
        // Controller 1 steers player 2; the x ranges are absolute positions after each one-second
        // hold.
        Hold("Controller1_LeftStickHorizontal", 1, 1f);
        Assert.InRange(P(2).transform.position.x, 9.8f, 10.2f);

        // In the overpowered mode two hits slow twice, and the expiry restores full speed.
        Drive.SetField(Player(2), "_isOverpoweredItemsGame", true);
        Player(2).GetHit(ItemTypesEnum.GiantPill);
        // A hit leaves the player invulnerable, so this is cleared for the second hit to count.
        Drive.SetField(Player(2), "_isInvulnerable", false);
        Player(2).GetHit(ItemTypesEnum.GiantPill);
        Engine.Run(5.1f);
        Hold("Controller1_LeftStickHorizontal", -1, 1f);
        Assert.InRange(P(2).transform.position.x, 4.8f, 5.2f);
    }

    [Fact]
    public void AControllersArrowAndThrowFollowTheRightStick()
    {
        Start();
        GameObject.Find("Pickup Spawner").SetActive(false);
        var arrow = P(2).transform.FindChild("Arrow");
        Hold("Controller1_RightStickVertical", -1, 0.1f);
        // A stick held at -1 vertically turns the arrow to +Z.
        Assert.True(arrow.forward.z > 0.99f);
        Give(2, ItemTypesEnum.Softball);
        Engine.Run(0.3f);
        Input.SetAxis("Controller1_RightStickHorizontal", 1);
        Engine.Step(1f / 60f);
        Assert.True(arrow.forward.x > 0.99f);
        Input.SetAxis("Controller1_Throw", 1);
        Engine.Run(0.2f);
        Assert.True(GameObject.Find("Thrown Item(Clone)").transform.position.x > P(2).transform.position.x + 1f);
    }

    [Fact]
    public void ASpilledValuableIsTakenBackAsAValuable()
    {
        Start();
        GameObject.Find("Pickup Spawner").SetActive(false);
        Give(1, ItemTypesEnum.Valuable, 1, ValuableTypesEnum.GoldenBurger);
        Player(1).GetHit();
        Assert.Equal(0, Valuables(1));
        // Moving the spilled pickup onto player 1 has it taken on the next frame, as a valuable
        // and not a regular item.
        GameObject.Find("Pickup(Clone)").transform.position = P(1).transform.position + new Vector3(0, 1.5f, 0);
        Engine.Step(1f / 60f);
        Assert.Equal(new[] { 0, 1 }, new[] { Items(1), Valuables(1) });
    }
}

public class ThrownItemRuleTests
{
    /// <summary>Player 1 throws one item of the kind along +X (1) or -X (-1), player 2 out of the way.</summary>
    static void ThrowAlongX(ItemTypesEnum kind, float direction)
    {
        // P3Controls 1 goes with the moves of player 3 below; players 2 and 3 are put at z 10,
        // away from player 1's line.
        Start(("P3Controls", 1));
        GameObject.Find("Pickup Spawner").SetActive(false);
        P(2).transform.position = new Vector3(5, 0, 10);
        P(3).transform.position = new Vector3(-5, 0, 10);
        Give(1, kind);
        FaceX(direction);
        // 0.3 s after turning, Throw aims ten units ahead of player 1.
        Engine.Run(0.3f);
        Throw();
    }

    static ThrownItem[] Flying(string name = "Thrown Item(Clone)") =>
        Engine.ActiveObjects().Where(g => g.name == name).Select(g => g.GetComponent<ThrownItem>()).ToArray();

    [Fact]
    public void RocketTurnsTowardTheNearestPlayerInsideItsCone()
    {
        ThrowAlongX(ItemTypesEnum.Rocket, 1);
        // With player 2 ahead at x 8 and player 3 behind at x -8, the rocket's direction gains
        // positive z and it shows grey.
        P(2).transform.position = new Vector3(8, 0, -1);
        P(3).transform.position = new Vector3(-8, 0, -6);
        Engine.Run(0.2f);
        Assert.True(Flying()[0].Direction.z > 0.05f);
        Assert.Equal(Color.grey, Flying()[0].GetComponent<Renderer>().material.color);

        // Player 3 moved ahead of it at x 5, z -9 turns it to negative z.
        P(3).transform.position = new Vector3(5, 0, -9);
        Engine.Run(0.3f);
        Assert.True(Flying()[0].Direction.z < 0f);
    }

    [Fact]
    public void BoomerangComesBackAndIsCaught()
    {
        ThrowAlongX(ItemTypesEnum.Boomerang, 1);
        // The throw empties player 1's hands; after 1 s the boomerang is past x 3, and within 4 s
        // more it is back and caught as kind 4.
        Assert.Equal(0, Items(1));
        Engine.Run(1f);
        Assert.True(Flying()[0].transform.position.x > 3f);
        Engine.Run(3f);
        Assert.Empty(Flying());
        Assert.Equal(1, Items(1));
        Assert.Equal(1, Drive.Field<int[]>(Player(1), "_itemCountArr")[4]);
    }

    [Fact]
    public void BouncyBallBouncesTwiceThenDropsBackAsAPickup()
    {
        ThrowAlongX(ItemTypesEnum.BouncyBall, -1);
        var ball = Flying()[0];
        // Thrown along -X, the ball heads +X after 0.8 s, -X again after 2.7 s, and by 4.6 s it is
        // gone, leaving a bouncy ball pickup at y 1.5 beyond x -13.
        Engine.Run(0.8f);
        Assert.True(ball.Direction.x > 0f);
        Engine.Run(1.9f);
        Assert.True(ball.Direction.x < 0f);
        Engine.Run(1.9f);
        Assert.Empty(Flying());
        var pickup = GameObject.Find("Pickup(Clone)");
        Assert.Equal(ItemTypesEnum.BouncyBall, pickup.GetComponent<ItemType>().PickupItemType);
        Assert.Equal(1.5f, pickup.transform.position.y);
        Assert.True(pickup.transform.position.x < -13f);
    }

    [Fact]
    public void WatermelonSplitsIntoThreeChunksAtAWall()
    {
        ThrowAlongX(ItemTypesEnum.Watermelon, -1);
        ThrownItem[] chunks = Flying("Chunk(Clone)");
        // Up to 120 frames, 2 s, are stepped until chunks appear.
        for (int frame = 0; frame < 120 && chunks.Length == 0; frame++)
        {
            Engine.Step(1f / 60f);
            chunks = Flying("Chunk(Clone)");
        }
        Assert.Equal(3, chunks.Length);
        Assert.All(chunks, c => Assert.Equal(ItemTypesEnum.WatermelonChunk, c.ThrownItemType));
        // The three chunks head back along +X with no y part, and the melon itself is gone.
        Assert.All(chunks, c => Assert.True(c.Direction.x > 0f && c.Direction.y == 0f));
        Assert.Empty(Flying());
        Engine.Run(0.7f);
        // Chunks vanish within 0.7 s and leave no pickup.
        Assert.Empty(Flying("Chunk(Clone)"));
        Assert.Null(GameObject.Find("Pickup(Clone)"));
    }

    [Fact]
    public void PillBottleBreaksIntoFiveSmallPills()
    {
        ThrowAlongX(ItemTypesEnum.PillBottle, 1);
        var pills = Flying();
        // The bottle breaks as thrown: five small pills fly, and player 1 holds nothing.
        Assert.Equal(5, pills.Length);
        Assert.All(pills, p => Assert.Equal(ItemTypesEnum.SmallPill, p.ThrownItemType));
        Assert.Equal(0, Items(1));
    }
}

public class PickupRuleTests
{
    [Theory]
    [InlineData(ItemTypesEnum.Rocket, "Rocket", 4)]
    [InlineData(ItemTypesEnum.GiantPill, "Giant Pill", 3)]
    [InlineData(ItemTypesEnum.PillBottle, "Pill Bottle", 3)]
    [InlineData(ItemTypesEnum.Valuable, "Diamond", 1)]
    public void EachKindWearsItsModel(ItemTypesEnum kind, string mesh, int materials)
    {
        Start();
        var prefab = Drive.Field<GameObject>(Player(1), "_pickupPrefab");
        var item = UnityEngine.Object.Instantiate(prefab, new Vector3(0, 1.5f, 10), Quaternion.identity).GetComponent<ItemType>();
        // Valuables wear their valuable type's model, here the Diamond; only the pill bottle is
        // scaled, to 3.
        if (kind == ItemTypesEnum.Valuable) item.ValuableType = ValuableTypesEnum.Diamond;
        item.PickupItemType = kind;
        Assert.Equal(mesh, item.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Equal(materials, item.GetComponent<MeshRenderer>().sharedMaterials.Length);
        Assert.Equal(kind == ItemTypesEnum.PillBottle ? 3f : 1f, item.transform.localScale.x);
    }

    [Fact]
    public void ShelfPicksItsKindByWeight()
    {
        Start();
        var shelfItem = Drive.Field<GameObject>(Drive.Find<Shelf>("Shelf 1"), "_pickupPrefab");
        var go = new GameObject("Test Shelf");
        // Weights 1 and 3 give softballs 3/4 of spawns; over 2000 draws that is 0.75 with a spread
        // near 0.01, inside 0.71 to 0.79.
        var shelf = Kit.Add<Shelf>(go, "_trigger", Kit.Add<BoxCollider>(go), "_pickupPrefab", shelfItem,
            "_itemTypesArr", new[] { ItemTypesEnum.Rocket, ItemTypesEnum.Softball }, "_itemSpawnChanceArr", new[] { 1f, 3f });
        Engine.Step(1f / 60f);
        int softballs = 0;
        for (int i = 0; i < 2000; i++)
        {
            shelf.Spawn();
            if (shelf.ItemType == ItemTypesEnum.Softball) softballs++;
            shelf.HasItem = false;
        }
        Assert.InRange(softballs / 2000f, 0.71f, 0.79f);
    }

    [Fact]
    public void ShelvesFillEveryFiveSecondsAndFloorPickupsComeEveryThreeFromTwoAndAQuarter()
    {
        Start();
        // Pickups held by players 1 and 2 count too, so one walked over still counts.
        int Pickups() => Engine.ActiveObjects().Count(g => g.name == "Pickup(Clone)") + Items(1) + Items(2);
        int Filled() => new[] { "Shelf 1", "Shelf 2" }.Count(s => Drive.Find<Shelf>(s).HasItem);
        // The first floor pickup comes between 2.2 and 2.3 s, at 2.25 s; by 10.1 s the ones at
        // 2.25, 5.25 and 8.25 s make 3, while one shelf fills between 4.8 and 5.1 s and the other
        // by 10.1 s.
        Engine.Run(2.2f);
        Assert.Equal(0, Pickups());
        Engine.Run(0.1f);
        Assert.Equal(1, Pickups());
        Engine.Run(2.5f);
        Assert.Equal(0, Filled());
        Engine.Run(0.3f);
        Assert.Equal(1, Filled());
        Assert.Equal(1, Pickups());
        Engine.Run(5f);
        Assert.Equal(2, Filled());
        Assert.Equal(3, Pickups());
    }

    [Fact]
    public void ShrineCountdownRestartsOnceItsValuableIsTaken()
    {
        Start();
        // By 30.1 s the shrine is active with its particles; turning it off clears the valuable
        // and the particles.
        Engine.Run(30.1f);
        var shrine = Drive.Find<ValuableItemShrine>("Shrine");
        Assert.True(shrine.IsActive);
        Assert.NotNull(GameObject.Find("Particles"));
        shrine.IsActive = false;
        Assert.Null(GameObject.Find("Valuable") ?? GameObject.Find("Particles"));
        // Standing on the inactive shrine shows no progress bar.
        P(1).transform.position = shrine.transform.position;
        Engine.Step(1f / 60f);
        Assert.False(P(1).transform.FindChild("Shrine Progress").gameObject.activeSelf);
        Engine.Run(1f);
        // One second later 29 s remain, and the timer bar, 2 wide at 30 s, scales to 2 times 29
        // over 30, about 1.93.
        Assert.Equal("Shrine Time Left : 29s", Drive.Find<Text>("Shrine Text").text);
        Assert.Equal(2f * 29f / 30f, GameObject.Find("Shrine Timer").transform.localScale.x, 2);
    }

    [Fact]
    public void EveryShopSpawnGetsADifferentShop()
    {
        // Scene 7 is loaded without Play; only its Level's shop list is reused.
        Drive.Load(7);
        var shops = Drive.Find<Level>("Level").Shops;
        for (int trial = 0; trial < 10; trial++)
        {
            var level = new GameObject("Test Level").AddComponent<Level>();
            level.Shops = shops;
            level.Stands = new GameObject[0];
            // Two spawns, at the origin and at x 100, with no stands, so one frame lets the new
            // Level place a shop on each.
            level.ShopSpawns = new[] { new GameObject("Spawn A"), new GameObject("Spawn B") };
            level.StandSpawns1 = level.StandSpawns2 = level.StandSpawns3 = level.StraightStandSpawns = new GameObject[0];
            level.ShopSpawns[1].transform.position = new Vector3(100, 0, 0);
            Engine.Step(1f / 60f);
            // Placed shops are told apart by name, so two distinct names mean two different shops.
            var placed = Engine.ActiveObjects().Where(g => g.name.StartsWith("Shop") && g.transform.position.y == 0
                && (g.transform.position.x == 0 || g.transform.position.x == 100) && g.transform.position.z == 0).ToList();
            Assert.Equal(2, placed.Select(g => g.name).Distinct().Count());
            foreach (var g in placed) UnityEngine.Object.Destroy(g);
            UnityEngine.Object.Destroy(level.gameObject);
            Engine.Step(1f / 60f);
        }
    }
}
