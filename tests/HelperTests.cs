/*
 * Tests for the game's helper classes, run against the live scene. Every test except the
 * serializer one starts with Play.ToMenu, which builds a new scene and runs frames until the menu
 * shows. Each test then advances the game with Play.Frames, Seconds or Until and reads the results
 * from the game's singletons. The tests cover the panel go-back stack, BCManager coroutines, the
 * JSON and XML serializers, loading asset bundles with a fallback address, the collection and
 * colour extensions, Searcher queries, Pooler and the ParkingSpot registers.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's helpers, called as the game calls them.
/// </summary>
public class HelperTests
{
    /// <summary>
    /// Public fields, one of them an array, so the deep-copy check can tell a copied array from a
    /// shared one.
    /// </summary>
    public class Sample
    {
        public string Name;
        public int[] Values;
    }

    /// <summary>
    /// Never finishes on its own, so it runs until stopped. It calls tick once per step, which lets
    /// a counter show how many times the coroutine was advanced.
    /// </summary>
    static IEnumerator Ticks(Action tick)
    {
        while (true)
        {
            tick();
            yield return null;
        }
    }

    /// <summary>
    /// Finishes by itself after count steps, so a coroutine built on it ends as complete rather
    /// than being stopped.
    /// </summary>
    static IEnumerator Yields(int count)
    {
        for (int i = 0; i < count; i++)
            yield return null;
    }

    [Fact]
    public void GoBackShowsTheLastSavedPanelsFirst()
    {
        Play.ToMenu();
        // Two sets are saved. GoBack restores the set saved last first, PSettings alone, and then
        // the earlier PMenu and PTitle pair.
        GuiManager.I.PanelsToGoBackToLater(PMenu.PT, PTitle.PT);
        GuiManager.I.PanelsToGoBackToLater(PSettings.PT);
        GuiManager.I.FadeAllOut();
        // 0.5 s is 30 frames, which gives the fades time to finish before visibility is checked.
        Play.Seconds(0.5f);
        GuiManager.I.GoBack();
        Play.Seconds(0.5f);
        Assert.True(PSettings.PT.IsVisible);
        Assert.False(PMenu.PT.IsVisible);
        GuiManager.I.GoBack();
        Play.Seconds(0.5f);
        Assert.True(PMenu.PT.IsVisible && PTitle.PT.IsVisible);
        // Once both saved sets are used up, CanGoBack turns false.
        Assert.False(PSettings.PT.IsVisible || GuiManager.I.CanGoBack);
    }

    [Fact]
    public void CoroutineHandlesPauseResumeStopAndSayHowTheyEnded()
    {
        Play.ToMenu();
        // A second BCManager is added so that the checks below run with two managers present.
        new GameObject("SecondBCManager").AddComponent<BCManager>();
        Play.Frames(1);
        int ticks = 0;
        var many = new BC[10];
        for (int i = 0; i < many.Length; i++)
            BCManager.Begin(ref many[i], Ticks(() => ticks++), BCManager.I);
        Play.Frames(1);
        // Ten coroutines and 20 ticks, so by this point each coroutine has been advanced twice.
        Assert.Equal(20, ticks);
        foreach (var each in many)
            each.Stop();
        BC bc = null;
        BCManager.Begin(ref bc, Ticks(() => ticks++), BCManager.I);
        Play.Frames(3);
        bc.Pause();
        int paused = ticks;
        Play.Frames(3);
        Assert.Equal(paused, ticks);
        bc.Resume();
        Play.Frames(3);
        // Three frames after Resume add four ticks, one more than the number of frames.
        Assert.Equal(paused + 4, ticks);
        bc.Stop();
        Play.Frames(3);
        Assert.Equal(paused + 4, ticks);

        string end = null;
        BCAdvanced bca = null;
        // Yields(2) ends within four frames, so the first callback runs and sets "complete".
        BCManager.Begin(ref bca, Yields(2), BCManager.I, () => end = "complete", () => end = "fail");
        Play.Frames(4);
        Assert.Equal("complete", end);
        // The same reference is reused. Stopping a coroutine that never finishes runs the second
        // callback at once, with no frame in between.
        BCManager.Begin(ref bca, Ticks(() => { }), BCManager.I, () => end = "complete", () => end = "fail");
        bca.Stop();
        Assert.Equal("fail", end);
    }

    [Fact]
    public void TheSerializersRoundTripAndDeepCopy()
    {
        var sample = new Sample { Name = "Spot", Values = new[] { 3, 1, 2 } };
        foreach (ISerializer<Sample> serializer in new ISerializer<Sample>[] { new JsonSerializer<Sample>(), new XmlSerializer<Sample>() })
        {
            Sample back = serializer.DeserializeFromString(serializer.SerializeToString(sample));
            Sample copy = serializer.DeepCopy(sample);
            Assert.Equal(sample.Name, back.Name);
            Assert.Equal(sample.Values, back.Values);
            // NotSame shows that DeepCopy made a new array. Equal then shows that the array's
            // contents still match.
            Assert.NotSame(sample.Values, copy.Values);
            Assert.Equal(sample.Values, copy.Values);
        }
    }

    [Fact]
    public void AnAssetBundleComesFromBesideTheGameElseFromTheBackupAddress()
    {
        Play.ToMenu();
        // Play.Start sets Application.dataPath to Play.Folder, so an empty file there named for
        // "Truck" is found beside the game. The bundle's asset is then named after that file.
        File.WriteAllText(Path.Combine(Play.Folder, "IMLDrunkParkingTruck.unity3d"), "");
        GameObject asset = null;
        bool failed = false;
        var bundle = new InstantiateAssetBundle("Truck", go => asset = go, () => failed = true);
        Play.Until(() => asset != null);
        Assert.Equal("IMLDrunkParkingTruck", asset.name);
        // Progress reads 1 once the bundle has loaded.
        Assert.Equal(1, bundle.Progress);

        // No local file exists for "Missing", so the loader logs the fetch from the backup address
        // and then reports failure.
        new InstantiateAssetBundle("Missing", go => asset = go, () => failed = true);
        Play.Until(() => failed);
        Assert.Contains("Fetching Asset Bundle: http://www.backuphost.example/games/IMLDrunkParkingMissing.unity3d", Play.Log.ToString());
        // The earlier asset is unchanged, so the success callback did not run for the failed
        // bundle.
        Assert.Equal("IMLDrunkParkingTruck", asset.name);
    }

    [Fact]
    public void TheSmallHelpersFindPickPoolAndRegister()
    {
        Play.ToMenu();
        int[] items = { 4, 5, 6 };
        Assert.Contains(items.Rand(), items);
        // RandOrDefault on an empty array gives null rather than throwing.
        Assert.Null(new string[0].RandOrDefault());
        Assert.Equal(1, items.FindIndex(i => i == 5));
        Assert.Equal(-1, items.IndexOf(7));
        Assert.Equal(1, new[] { "a", null }.IndexOf(null));
        // 0.5 × 255 = 127.5 comes out as 7F, so the fraction is dropped, not rounded up. 1 gives
        // FF and 0 gives 00.
        Assert.Equal("[FF7F00]", new Color(1, 0.5f, 0).Hex());

        Transform car = GameObject.Find("Car0").transform;
        Assert.Contains(car.GetComponent<Collider>(), Searcher.FindAllTInsideSphereAsU<Rigidbody, Collider>(car.position, 1, 0));
        // GetRootOfGameObject climbs from the car to its top parent, "_Assets".
        Assert.Same(GameObject.Find("_Assets").transform, Searcher.GetRootOfGameObject(car));
        // Starting from the camera position, FindUp returns the vehicle's own transform, the one
        // that holds the PlayerVehicle.
        Assert.Same(Play.Vehicle.ThisT, Searcher.FindUp<PlayerVehicle>(Play.Vehicle.CamPositionT));

        Pooler<GameStartPlayerPosition>.Pool(GameStartPlayerPosition.I);
        // Pooling deactivates the object.
        Assert.False(GameStartPlayerPosition.I.gameObject.activeSelf);
        Assert.Same(GameStartPlayerPosition.I, Pooler<GameStartPlayerPosition>.Get());
        // The pool held one object, so the second Get finds it empty and returns null.
        Assert.Null(Pooler<GameStartPlayerPosition>.Get());

        Assert.Equal(125, ParkingSpot.ActiveUnits.Count(s => s != null));
        ParkingSpot spot = ParkingSpot.ActiveUnits.Last();
        spot.enabled = false;
        // Disabling a spot takes it out of ActiveUnits but leaves it in Units.
        Assert.Equal(124, ParkingSpot.ActiveUnits.Count(s => s != null));
        Assert.Contains(spot, ParkingSpot.Units);
    }

    [Fact]
    public void AnExplosionFindsTheVehiclesWithinItsRadius()
    {
        Play.ToMenu();
        Vector3 blast = Play.Vehicle.ThisT.position + new Vector3(0, 0, 3);
        // The blast is 3 m from the vehicle, inside the 5 m radius. Moving it 10 m further puts it
        // 13 m away, and nothing is found.
        Assert.Equal(new[] { Play.Vehicle }, Searcher.FindExplosionVictims<PlayerVehicle>(blast, 5, 0));
        Assert.Empty(Searcher.FindExplosionVictims<PlayerVehicle>(blast + new Vector3(0, 0, 10), 5, 0));
    }
}
