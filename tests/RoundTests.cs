/*
 * Tests a round from end to end. Each test reaches a round with Play.ToRound, a time trial unless
 * another mode is passed; ToRound clicks through the menus and waits out the countdown. The tests
 * then drive the game with held keys, pointer moves, direct placements of the car and direct OnHit
 * calls on power-ups. Time passes through Play.Seconds at 60 frames a second. Results are read
 * from the singletons (ScoreManager, GameManager, Player, CameraManager, PowerUpManager) and from
 * the HUD labels. The helpers below measure the car's speed and heading, count active traffic and
 * test a single parking attempt.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A round: driving, the clock, parking, crashing, the fly cam, power-ups and hints.
/// </summary>
public class RoundTests
{
    /// <summary>
    /// Signed speed along the car's heading, the dot product of its velocity and its forward
    /// vector. It is negative when reversing.
    /// </summary>
    static float Speed()
    {
        Vector3 v = Play.Vehicle.ThisR.velocity, f = Play.Vehicle.ThisT.forward;
        return v.x * f.x + v.y * f.y + v.z * f.z;
    }

    /// <summary>
    /// Yaw in degrees from the forward vector's x and z: 0 along +z, 90 along +x, within -180 to
    /// 180.
    /// </summary>
    static double Heading(Transform t)
    {
        return Math.Atan2(t.forward.x, t.forward.z) * 180 / Math.PI;
    }

    static int ActiveTraffic()
    {
        // Counts the traffic vehicles whose objects are active, across every group in
        // VehicleSorter.
        return VehicleSorter.I.AllVehicles.Values.SelectMany(v => v).Count(p => p.VehicleT.gameObject.activeSelf);
    }

    /// <summary>
    /// Places the car, runs one frame, and counts it as parked only if ParkTimes rose during that
    /// frame.
    /// </summary>
    static bool Parks(Vector3 offset, float turn, float speed)
    {
        int parks = ScoreManager.I.ParkTimes;
        Play.PlaceAtTarget(offset, turn, speed);
        Play.Frames(1);
        return ScoreManager.I.ParkTimes > parks;
    }

    [Fact]
    public void ThePointerSteersWDrivesSBrakesThenReversesAndTheButtonLooksAround()
    {
        Play.ToRound();
        double heading = Heading(Play.Vehicle.ThisT);
        Engine.MovePointer(Screen.width * 0.75f, 0);
        Engine.Hold(KeyCode.W);
        Play.Seconds(1);
        // With the pointer at three quarters of the screen width, the steering reads 0.5.
        Assert.Equal(0.5f, Play.Vehicle.CControl.steerInput, 3);
        // At 6 m/s² held for 1 s the car reaches just under 6 m/s.
        Assert.InRange(Speed(), 5, 6.01f);
        // Adding 540, taking the remainder by 360 and subtracting 180 wraps the change into -180
        // to 180: a raw change of 350 gives 890 % 360 - 180 = -10. About 3 m travelled × 0.5 steer
        // × 15° per metre comes to roughly 22°.
        Assert.InRange((Heading(Play.Vehicle.ThisT) - heading + 540) % 360 - 180, 10, 40);

        Engine.Release(KeyCode.W);
        Engine.Hold(KeyCode.S);
        Play.Seconds(1);
        // At 12 m/s² of braking the car stops in about 0.5 s. Then it reverses at 6 m/s² for the
        // rest of the second, reaching about -3 m/s.
        Assert.True(Speed() < -1);
        Engine.Release(KeyCode.S);

        Engine.SetMouseButton(true);
        // While the button is held, the pointer move turns the camera and leaves the steering at
        // 0.5. Moving half a screen at 360° per screen turns the camera 180°.
        Engine.MovePointer(Screen.width * 0.25f, 0);
        Play.Frames(1);
        Assert.Equal(0.5f, Play.Vehicle.CControl.steerInput, 3);
        Assert.True(Vector3.Angle(CameraManager.I.ThisT.forward, Play.Vehicle.CamPositionT.forward) > 90);
    }

    [Fact]
    public void TimeTrialCountsDownFromSixtyAndEndsTheRoundWhileFreeRoamCountsUp()
    {
        Play.ToRound();
        // RoundTime is in milliseconds, counting down from 60 s.
        Assert.InRange(GameManager.I.RoundTime, 59000, 60000);
        Play.Seconds(59.5f);
        Assert.True(GameLoop.I.enabled);
        Play.Seconds(1);
        Assert.True(PPostRound.PT.IsVisible);
        // Past 60 s the round ends, and both the loop and the player stop.
        Assert.False(GameLoop.I.enabled || Player.I.enabled);

        Play.ToRound(GameModes.FreeRoam);
        float time = GameManager.I.RoundTime;
        Play.Seconds(5);
        // In free roam the clock counts up: 5 s adds about 5000 ms.
        Assert.InRange(GameManager.I.RoundTime - time, 4900, 5100);
        Assert.True(GameLoop.I.enabled);
    }

    [Fact]
    public void ParkingPaysTheParkLessDamageAddsTimeAndMovesTheTarget()
    {
        Play.ToRound();
        Play.Seconds(4);
        // A park pays 1000 minus the damages, so 300 of damages leaves 700.
        ScoreManager.I.Damages = 300;
        Transform target = ParkingChecker.I.ThisT;
        Vector3 spot = target.position;
        float time = GameManager.I.RoundTime;
        var traffic = VehicleSorter.I.AllVehicles.Values.SelectMany(v => v).ToDictionary(p => p, p => p.SpotSittingOn);

        // A turn of 180° still parks, because either way round is accepted.
        Play.PlaceAtTarget(Vector3.zero, 180, 0);
        Play.Frames(1);
        Assert.Equal(700, ScoreManager.I.Cnt);
        Assert.Equal(0, ScoreManager.I.Damages);
        Assert.Equal(1, ScoreManager.I.ParkTimes);
        // A park adds 25 s to the clock. The frame it takes also runs the clock down by about 17
        // ms, hence the range just under 25000.
        Assert.InRange(GameManager.I.RoundTime - time, 24900, 25000);
        Assert.NotEqual(spot, target.position);
        // Parking also moves at least one traffic vehicle to another spot.
        Assert.Contains(traffic, p => p.Key.SpotSittingOn != p.Value);
        Assert.True(Play.HintFrom("_hintsParked"));
        Assert.Equal(Color.white, PBlack.I.BlackSprite.color);
        Assert.True(PBlack.PT.IsVisible);

        // The new target is never the spot the car has just parked on, so one placement is one park.
        for (int parks = 2; parks <= 1000; parks++)
        {
            Play.PlaceAtTarget(Vector3.zero, 0, 0);
            Play.Frames(2);
            Assert.True(Vector3.Distance(target.position, Play.Vehicle.ThisT.position) > 1);
            Assert.Equal(parks, ScoreManager.I.ParkTimes);
        }
    }

    [Fact]
    public void ParkingNeedsTheSpotWithinAMetreNineDegreesEitherWayRoundAndUnderPointNineMetresASecond()
    {
        Play.ToRound();
        // The limits are probed on both sides: 0.95 m parks and 1.05 m does not.
        Assert.True(Parks(new Vector3(0.95f, 0, 0), 0, 0));
        Assert.False(Parks(new Vector3(1.05f, 0, 0), 0, 0));
        // 8° parks and 10° does not.
        Assert.True(Parks(Vector3.zero, 8, 0));
        Assert.False(Parks(Vector3.zero, 10, 0));
        // -172° is 8° off the reverse direction and parks, while 170° is 10° off and does not.
        Assert.True(Parks(Vector3.zero, -172, 0));
        Assert.False(Parks(Vector3.zero, 170, 0));
        // 0.85 m/s parks and 0.95 m/s does not.
        Assert.True(Parks(Vector3.zero, 0, 0.85f));
        Assert.False(Parks(Vector3.zero, 0, 0.95f));
    }

    [Fact]
    public void HittingAnObstacleCostsDamageAndShowsACrashHint()
    {
        Play.ToRound();
        Play.Seconds(4);
        Play.Crash(GameObject.Find("Tree").transform);
        Assert.Equal(1, ScoreManager.I.CrashTimes);
        // At 10 m/s, a tree costs between 700 and 720.
        Assert.InRange(ScoreManager.I.Damages, 700, 720);
        // The HUD label shows the damages as dollars with two decimals.
        Assert.Equal("$" + ScoreManager.I.Damages.ToString("0.00"), Play.Label(PHud.I, "Damages"));
        Assert.True(Play.HintFrom("_hintsCollision"));
    }

    [Fact]
    public void CrashesCostByLayerNothingWhileInvulnerableAndPayDuringCashForCrash()
    {
        Play.ToRound();
        Play.Crash(GameObject.Find("Car0").transform);
        // A car costs more than a tree: about 1150 to 1200 for the car, then about 700 more for
        // the tree.
        Assert.InRange(ScoreManager.I.Damages, 1150, 1200);
        Play.Crash(GameObject.Find("Tree").transform);
        Assert.InRange(ScoreManager.I.Damages, 1850, 1920);

        new PuInvulnerable().OnHit();
        Play.Frames(1);
        Play.Crash(GameObject.Find("Tree").transform);
        // While invulnerable, the crash is still counted (three in all), but the damages read 0.
        Assert.Equal(0, ScoreManager.I.Damages);
        Assert.Equal(3, ScoreManager.I.CrashTimes);

        new PuCashForCrash().OnHit();
        Play.Frames(1);
        Play.Crash(GameObject.Find("Tree").transform);
        // During cash-for-crash, a tree crash pays about what it would otherwise cost, and no
        // damages are added.
        Assert.InRange(ScoreManager.I.Cnt, 700, 720);
        Assert.Equal(0, ScoreManager.I.Damages);
        Play.Pause();
        // Quitting ends the round, which stops the power-ups that are still running.
        Play.Click("Quit");
    }

    [Fact]
    public void DamagesTotalCountsOnlyIncreases()
    {
        Play.ToRound();
        Play.Crash(GameObject.Find("Tree").transform);
        float first = ScoreManager.I.Damages;
        Play.PlaceAtTarget(Vector3.zero, 0, 0);
        Play.Frames(1);
        Assert.Equal(0, ScoreManager.I.Damages);
        // Parking clears Damages but not DamagesTotal, which only grows with each crash.
        Assert.Equal(first, ScoreManager.I.DamagesTotal);
        Play.Crash(GameObject.Find("Tree").transform);
        Assert.Equal(first + ScoreManager.I.Damages, ScoreManager.I.DamagesTotal);
    }

    [Fact]
    public void TheHudShowsThisParksValueFlooredAtZero()
    {
        Play.ToRound();
        ScoreManager.I.Damages = 250;
        Assert.Equal("750.00", Play.Label(PHud.I, "ThisPark"));
        ScoreManager.I.Damages = 1200;
        // 1200 of damages would make the park worth -200, and the label shows 0.00 instead.
        Assert.Equal("0.00", Play.Label(PHud.I, "ThisPark"));
        Assert.Equal("$1200.00", Play.Label(PHud.I, "Damages"));
    }

    [Fact]
    public void LeftShiftTogglesTheFlyCamWhoseBudgetDrainsAndRefills()
    {
        Play.ToRound();
        UISlider slider = Play.Widget<UISlider>(PHud.I, "FlyCam");
        UIWidget bar = slider.foreground.GetComponent<UIWidget>();
        Play.Key(KeyCode.LeftShift);
        Assert.True(Player.I.InFlyCam);
        // In the fly cam, the camera is parented to the fly position. Leaving it puts the camera
        // back on CamPositionT.
        Assert.Same(Play.Vehicle.CamFlyPositionT, CameraManager.I.ThisT.parent);
        Play.Seconds(2);
        Assert.Equal(Color.green, bar.color);
        Assert.InRange(Player.I.FlyCamTime, 2.95f, 3.02f);
        // Two seconds of flying leave a budget of about 3, and 3 / 0.6 means the full slider
        // stands for 5. The bar is green while flying.
        Assert.InRange(slider.value, 0.59f, 0.61f);

        Play.Key(KeyCode.LeftShift);
        Assert.Same(Play.Vehicle.CamPositionT, CameraManager.I.ThisT.parent);
        float time = Player.I.FlyCamTime;
        Play.Seconds(1);
        // Outside the fly cam, the budget refills at about 0.3 per second, and the bar turns cyan.
        Assert.InRange(Player.I.FlyCamTime - time, 0.29f, 0.31f);
        Assert.Equal(Color.cyan, bar.color);

        Play.Key(KeyCode.LeftShift);
        Play.Seconds(3.5f);
        Assert.False(Player.I.InFlyCam);
        // Starting from about 3.3, 3.5 s of flying uses up the budget. The fly cam ends by itself
        // and the bar turns red.
        Assert.Equal(Color.red, bar.color);
    }

    [Fact]
    public void TheFlyCamNeedsMoreThanASecondAndDoesNotDrainInFreeRoam()
    {
        Play.ToRound(GameModes.FreeRoam);
        Player.I.FlyCamTime = 1;
        Play.Key(KeyCode.LeftShift);
        // A budget of exactly 1 is refused, and 1.1 is enough.
        Assert.False(Player.I.InFlyCam);
        Player.I.FlyCamTime = 1.1f;
        Play.Key(KeyCode.LeftShift);
        Assert.True(Player.I.InFlyCam);
        float budget = Player.I.FlyCamTime;
        Play.Seconds(2);
        // In free roam, flying does not use up the budget.
        Assert.Equal(budget, Player.I.FlyCamTime);
    }

    [Fact]
    public void DrivingIntoThePickupGivesAPowerUp()
    {
        Play.ToRound();
        Play.Seconds(4);
        Play.Vehicle.ThisT.position = PowerUpCollider.I.ThisT.position;
        // Placing the car on the pickup and running one frame is enough to collect it.
        Play.Frames(1);
        Assert.Equal(1, ScoreManager.I.PowerupTimes);
        Assert.False(PowerUpCollider.I.enabled);
        Assert.Contains("Hit PowerUp: ", Play.Log.ToString());
        Assert.True(Play.HintFrom("_hintsPowerup"));

        // A draw of the same type again leaves the effect that has just started on.
        var flags = new System.Collections.Generic.Dictionary<Type, Func<bool>>
        {
            [typeof(PuInvulnerable)] = () => PuInvulnerable.Invulnerable,
            [typeof(PuCashForCrash)] = () => PuCashForCrash.CashForCrash,
            [typeof(PuMoreFlyCamTime)] = () => PuMoreFlyCamTime.InfiniteFlyTime,
        };
        var drawn = new System.Collections.Generic.HashSet<Type>();
        var kept = new System.Collections.Generic.HashSet<Type>();
        // Draws up to 3000 power-ups, stopping once each of the three flag types has come up twice
        // in a row.
        for (int i = 0; i < 3000 && kept.Count < 3; i++)
        {
            Type collected = PowerUpCollider.I.ThisPowerUp.GetType();
            drawn.Add(collected);
            PowerUpCollider.I.CollectPowerup();
            // Right after a draw, the next power-up is the same type; the flag set by the one just
            // collected must still be on.
            if (flags.ContainsKey(collected) && PowerUpCollider.I.ThisPowerUp.GetType() == collected)
            {
                Assert.True(flags[collected]());
                kept.Add(collected);
            }
        }
        // Across all the draws, six different power-up types appeared.
        Assert.Equal(6, drawn.Count);
        Assert.Equal(3, kept.Count);
        Play.Pause();
        Play.Click("Quit");
    }

    [Fact]
    public void EachPowerUpTakesEffectAndEndsOnItsTimer()
    {
        Play.ToRound();
        new PuHalfCars().OnHit();
        Play.Frames(1);
        // Half cars leaves 7 of the 13 traffic vehicles active. Restart brings all 13 back.
        Assert.Equal(7, ActiveTraffic());
        Play.Pause();
        Play.Click("Restart");
        Assert.Equal(13, ActiveTraffic());
        Play.Seconds(3.1f);

        ScoreManager.I.Damages = 40;
        float time = GameManager.I.RoundTime;
        new PuCashForCrash().OnHit();
        // Cnt equals the 40 of damages set just before.
        Assert.Equal(40, ScoreManager.I.Cnt);
        new PuExtraTime().OnHit();
        new PuInvulnerable().OnHit();
        new PuMoreFlyCamTime().OnHit();
        new PuBomb().OnHit();
        Play.Frames(1);
        Assert.True(PuCashForCrash.CashForCrash && PuInvulnerable.Invulnerable && PuMoreFlyCamTime.InfiniteFlyTime);

        Play.Seconds(4.5f);
        // Extra time adds 60 s, less the 4.5 s that passed: 60000 - 4500 = 55500 ms.
        Assert.InRange(GameManager.I.RoundTime - time, 55400, 55600);
        // The bomb moves every traffic vehicle out to x = 10000.
        Assert.All(VehicleSorter.I.AllVehicles.Values.SelectMany(v => v), p => Assert.Equal(10000, p.VehicleT.localPosition.x));
        Play.Seconds(6);
        // About 10.5 s after the hit, cash-for-crash has ended.
        Assert.False(PuCashForCrash.CashForCrash);
        Play.Seconds(20);
        Assert.False(PuMoreFlyCamTime.InfiniteFlyTime);
        // At about 30.5 s infinite fly time has ended, but invulnerability is still on.
        Assert.True(PuInvulnerable.Invulnerable);
        Play.Seconds(30);
        // By about 60.5 s invulnerability has ended too, and no power-up is left running.
        Assert.False(PuInvulnerable.Invulnerable);
        Assert.Empty(PowerUpManager.I.RunningPowerUps);
    }

    [Fact]
    public void EndingTheRoundStopsARunningPowerUp()
    {
        Play.ToRound();
        new PuInvulnerable().OnHit();
        Play.Frames(1);
        Play.Pause();
        Play.Click("Quit");
        // Quitting mid power-up must log no exception and must leave the flag off.
        Assert.DoesNotContain("Exception", Play.Log.ToString());
        Assert.False(PuInvulnerable.Invulnerable);
        Assert.Empty(PowerUpManager.I.RunningPowerUps);
        Assert.False(Player.I.enabled || ParkingChecker.I.enabled);
    }

    [Fact]
    public void GeneralHintsComeOnATimer()
    {
        Play.ToRound();
        Assert.True(Play.HintFrom("_hintsGeneral"));
        Play.Seconds(4);
        // The opening hint is hidden again within 4 s. Until then waits up to ten seconds for the
        // next hint to show.
        Assert.False(PHints.PT.IsVisible);
        Play.Until(() => PHints.PT.IsVisible);
        Assert.True(Play.HintFrom("_hintsGeneral"));
    }
}
