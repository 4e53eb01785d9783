// One test a job of shared/DESIGN.md, on the scenes the example builds, then the branches they rest on.
// The engine is static, so the tests stay in one class and run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

public class JobTests {
	static ModSelection Menu(int totalEarning, string owned = null) {
		// Prefs are static, so each menu starts from cleared prefs that hold only the earning and
		// an optional owned flag set to 1; the one frame runs Start.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("totalEarning", totalEarning);
		if (owned != null) PlayerPrefs.SetInt(owned, 1);
		var menu = Scenes.Menu();
		Engine.Frame(Scenes.Dt);
		return menu;
	}

	static void PlayUntil(Func<bool> done) {
		// Stops after 3600 frames, one minute, so a condition that never holds ends the loop and
		// the asserts that follow fail.
		for (int frame = 0; frame < 3600 && !done(); frame++) Engine.Frame(Scenes.Dt);
	}

	static bool Shown(Transform t) => t.gameObject.activeSelf;
	static bool Locked(ModSelection menu, int mod) => Shown(menu.mods.GetChild(mod).GetChild(0));

	[Fact]
	public void MenuOpensWithEarningAndOwnedVehiclesUnlocked() {
		var menu = Menu(2600, "pickUpMod");
		Assert.Equal("$2600", menu.Earning.text);
		// With 2600 earned and only the pickUp owned, truck and tractor stay locked; the bus at
		// index 0 is not checked.
		Assert.Equal(new[] { true, false, true }, new[] { 1, 2, 3 }.Select(mod => Locked(menu, mod)));
	}

	[Fact]
	public void ChoosingAnOwnedVehicleSavesItAndLoadsTheLevelTwoSecondsLater() {
		var menu = Menu(0, "tractorMod");
		menu.ModTractor();
		Assert.Equal(3, PlayerPrefs.GetInt("mod"));
		Assert.True(Shown(menu.loading));
		// 1.9 and then 0.2 seconds straddle the two-second wait, so a load that comes early or
		// late is caught.
		Scenes.Play(1.9f);
		Assert.Null(Application.loadedLevelName);
		Scenes.Play(0.2f);
		Assert.Equal("LevelSelection", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("ModTruck", 1, 2000, "truckMod")]
	[InlineData("ModPickUp", 2, 3500, "pickUpMod")]
	[InlineData("ModTractor", 3, 5000, "tractorMod")]
	public void ALockedVehicleIsBoughtForItsPriceOrLowCashOpens(string button, int mod, int price, string flag) {
		// Price plus 600 leaves exactly 600 after buying, which the pref and text checks expect.
		var menu = Menu(price + 600);
		menu.gameObject.SendMessage(button);
		Assert.True(Shown(menu.unlockDailog));
		Assert.False(Shown(menu.loading));
		menu.buyYes();
		Assert.Equal(600, PlayerPrefs.GetInt("totalEarning"));
		Assert.Equal(1, PlayerPrefs.GetInt(flag));
		Assert.False(Locked(menu, mod) || Shown(menu.unlockDailog));
		Assert.Equal("$600", menu.Earning.text);

		// One below the price is the smallest shortfall, and it opens lowCash instead of the buy
		// dialog.
		menu = Menu(price - 1);
		menu.gameObject.SendMessage(button);
		Assert.False(Shown(menu.unlockDailog));
		Assert.True(Shown(menu.lowCash));
		menu.Ok();
		Assert.False(Shown(menu.lowCash));
	}

	[Fact]
	public void BuyNoAndBuyYesWithNothingChosenChargeNothing() {
		var menu = Menu(2600);
		// buyYes before any vehicle is chosen charges nothing, and buyNo after choosing the truck
		// closes the dialog with the truck still locked.
		menu.buyYes();
		menu.ModTruck();
		menu.buyNo();
		Assert.False(Shown(menu.unlockDailog));
		Assert.Equal(2600, PlayerPrefs.GetInt("totalEarning"));
		Assert.True(Locked(menu, 1));
	}

	[Fact]
	public void EscapeGoesBackToTheMainMenu() {
		var menu = Menu(0);
		Input.held.Add(KeyCode.Escape);
		Engine.Frame(Scenes.Dt);
		Input.held.Clear();
		Assert.True(Shown(menu.loading));
		Scenes.Play(2.1f);
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void SpinnerFillsInItsTimeAndRestartsEachTimeItShows() {
		var menu = Menu(0);
		var fill = menu.loading.GetComponent<Image>();
		menu.ModBus();
		Scenes.Play(1);
		// With time 2 the fill is half after one second, within 0.02, and exactly 1 after 2.5
		// seconds.
		Assert.Equal(0.5f, fill.fillAmount, 0.02f);
		Scenes.Play(1.5f);
		Assert.Equal(1, fill.fillAmount);
		menu.loading.gameObject.SetActive(false);
		// Showing the spinner again sends OnEnable, which resets the fill to 0.
		menu.loading.gameObject.SetActive(true);
		Assert.Equal(0, fill.fillAmount);
	}

	[Fact]
	public void AdIsCachedAtStartAndShownOnceOnTheFirstFrame() {
		var console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		Menu(0);
		var first = output.ToString();
		Scenes.Play(1);
		// The console is restored before the asserts, so a failing assert does not leave later
		// tests writing into this capture.
		Console.SetOut(console);
		Assert.Contains("cacheInterstitial", first);
		Assert.Contains("showInterstitial", first);
		// Across the first frame and one more second, showInterstitial is printed on exactly one
		// line.
		Assert.Single(output.ToString().Split('\n'), line => line.Contains("showInterstitial"));
	}

	[Fact]
	public void DeliveredTruckIsParkedReleasedAndWins() {
		// Clears a gameover left by an earlier test, so the empty-string check below holds.
		PlayerPrefs.DeleteAll();
		Scenes.Level();
		var truck = GameObject.FindGameObjectWithTag("truck1").transform;
		var goal = GameObject.Find("goal").GetComponent<GoalTrigger>();
		Scenes.Play(7);   // entry at 4.8 s, parked 2 s later
		Assert.Equal(30.83f, truck.position.z, 0.1f);
		Assert.Equal(0, truck.GetComponent<Rigidbody>().velocity.z);
		Assert.True(Shown(goal.Stones) && Shown(GameObject.Find("MapPointerPlayer").transform.GetChild(1)));
		Assert.False(Shown(truck.GetChild(13)));
		Scenes.Play(7);   // released 9 s after entry
		Assert.False(Shown(goal.parking.transform));
		Assert.True(Shown(truck.GetChild(13)) && Shown(truck.GetChild(0)));
		Scenes.Play(2.5f);
		Assert.Equal("", PlayerPrefs.GetString("gameover"));
		Scenes.Play(0.5f);   // won 12 s after entry
		Assert.Equal("win", PlayerPrefs.GetString("gameover"));
	}

	[Fact]
	public void TrafficTurnsTowardItsWaypointsHidesThemAndStartsAnotherLap() {
		Scenes.Level();
		var car = GameObject.Find("car").GetComponent<Traffic>();
		var points = car.waypoints.Cast<Transform>().ToArray();
		var heading = car.transform.eulerAngles.y;
		var wheel = car.wheels[3].eulerAngles.x;
		Engine.Frame(Scenes.Dt);
		// One frame turns the heading by -2 radians a second times Dt, about -1.91 degrees, and
		// each wheel by speed 10 times wheel_rotation_speed 20 times Dt, about 3.33 degrees.
		Assert.Equal(-2 * Scenes.Dt * 180 / MathF.PI, car.transform.eulerAngles.y - heading, 0.01f);
		Assert.Equal(10 * 20 * Scenes.Dt, car.wheels[3].eulerAngles.x - wheel, 0.01f);
		PlayUntil(() => car.i != 0);
		Assert.False(Shown(points[0]));
		Assert.True(Shown(points[1]));
		PlayUntil(() => car.i == 0);
		// After a full lap only waypoint 0 is shown, and waypoints 2 to 7 are shown again within
		// 3.1 seconds.
		Assert.Equal("10000000", string.Concat(points.Select(point => Shown(point) ? 1 : 0)));
		Scenes.Play(3.1f);
		Assert.All(points.Skip(2), point => Assert.True(Shown(point)));
	}

	[Fact]
	public void CameraFollowsBehindAndAboveItsTargetAndStaysPutWithoutOne() {
		Scenes.Level();
		var truck = GameObject.FindGameObjectWithTag("truck1").transform;
		var camera = GameObject.Find("camera").transform;
		// A SmoothFollow with no target leaves its object where it was placed.
		var still = new GameObject("still").AddComponent<SmoothFollow>().transform;
		still.position = new Vector3(1, 2, 3);
		Scenes.Play(3);
		// Comparing ToString output checks to one decimal: the camera ends 5 above the truck and
		// 10 behind it on z.
		Assert.Equal((truck.position - new Vector3(0, -5, 10)).ToString(), camera.position.ToString());
		Assert.Equal("(1.0, 2.0, 3.0)", still.position.ToString());
	}

	[Fact]
	public void LookerFacesItsTargetEveryFrame() {
		Scenes.Level();
		var truck = GameObject.FindGameObjectWithTag("truck1").transform;
		var looker = GameObject.Find("looker").transform;
		Scenes.Play(2);
		var toTruck = truck.position - looker.position;
		// The looker's forward equals the unit vector toward the truck, again to one decimal.
		Assert.Equal((toTruck * (1 / ((System.Numerics.Vector3)toTruck).Length())).ToString(), looker.forward.ToString());
	}
}
