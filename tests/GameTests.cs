// The game played through the scene the start builds and the commands it takes, then the rules it rests on.
using ProGrids2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Both shortcuts read statics that NewDay rebuilds, so they must be read again after each
	/// rebuild rather than cached.
	/// </summary>
	static GameManager gm { get { return GameManager.instance; } }
	static FuelGun gun { get { return Program.nozzle; } }

	/// <summary>
	/// xUnit builds a fresh class instance per test, so every test starts from a newly loaded
	/// scene.
	/// </summary>
	public GameTests()
	{
		NewDay();
	}

	static void NewDay()
	{
		// Input is process-wide state: releasing every button and stilling the mouse keeps one
		// test's held keys out of the next.
		foreach (string button in new[] { "Forward", "Back", "Left", "Right", "Jump" })
			Program.Command("release " + button);
		Program.Command("mouse 0 0");
		// A fixed seed makes the random draws repeat, so car routing comes out the same on every
		// run.
		UnityEngine.Random.seed = 1;
		// Registers the scene builder under the name that LoadLevel then builds.
		Application.levels["game"] = Program.Build;
		Application.LoadLevel("game");
	}

	static void Play(params string[] commands)
	{
		// Command replies containing "unknown" fail the test, so a misspelt command cannot pass
		// silently.
		foreach (string command in commands)
			Assert.DoesNotContain("unknown", Program.Command(command));
	}

	static void Near(float expected, float actual, float tolerance = 0.1f)
	{
		Assert.InRange(actual, expected - tolerance, expected + tolerance);
	}

	static void Same(Vector3 expected, Vector3 actual)
	{
		// Two vectors count as the same when they lie within 0.01 units of each other.
		Near(0, (expected - actual).magnitude, 0.01f);
	}

	static void PickUpNozzle()
	{
		// Walks forward for 0.4 s, lets the player settle for a second, then clicks to take the
		// nozzle.
		Play("hold Forward", "wait 0.4", "release Forward", "wait 1", "click 0", "wait 0.1");
	}

	/// <summary>Waits for the car to stop, stands in front of its filler and clicks it.</summary>
	static void Attach(Vehicle car)
	{
		// Five seconds lets the car reach its stop before the player is placed 1.2 units along -x
		// and 1 unit below its filler.
		Play("wait 5");
		GamePlayer.instance.transform.position = car.fuelFiller.position - new Vector3(1.2f, 1, 0);
		Play("click 0", "wait 0.1");
	}

	[Fact]
	public void WalkStrafeJumpAndPush()
	{
		Transform player = GamePlayer.instance.transform, loose = gun.transform;
		// Freeing the constraints lets walking into the nozzle push it along x while the floor
		// keeps it at y = 0 and z stays 0.
		gun.rigidbody.constraints = RigidbodyConstraints.None;
		Play("wait 0.5", "hold Forward", "wait 1", "release Forward", "hold Left", "wait 0.5", "release Left", "wait 1");
		Assert.True(player.position.x > 6 && player.position.z > 1, player.position.ToString());
		Assert.True(loose.position.x > 6.01f && loose.position.y == 0 && loose.position.z == 0, loose.position.ToString());
		Play("hold Jump", "wait 0.3");
		Assert.InRange(player.position.y, 1.5f, 2.6f);
		Play("release Jump", "wait 1");
		// Exactly 0, not near it: CharacterController.Move clamps y to the floor once it drops
		// below.
		Assert.Equal(0, player.position.y);
	}

	[Fact]
	public void SpeedIsCappedAndDiagonalIsNoFaster()
	{
		Transform player = GamePlayer.instance.transform;
		// Waits a second to reach steady speed, measures over the next 0.5 s, then releases and
		// waits a second so the next run starts from rest.
		float Speed(params string[] held)
		{
			foreach (string button in held)
				Play("hold " + button);
			Play("wait 1");
			Vector3 from = player.position;
			Play("wait 0.5");
			float speed = (player.position - from).magnitude / 0.5f;
			foreach (string button in held)
				Play("release " + button);
			Play("wait 1");
			return speed;
		}
		float straight = Speed("Forward");
		Near(straight, Speed("Forward", "Left"), 0.2f);
		// With acceleration this high the speed hits its cap almost at once, so the measurement
		// shows the cap itself, about 20.
		player.GetComponent<CharacterPhysics>().acceleration = 1000;
		Near(20, Speed("Back"), 0.2f);
	}

	[Fact]
	public void MouseTurnsTheBodyAndPitchesTheCameraWithinLimits()
	{
		Transform body = GamePlayer.instance.transform, view = Camera.main.transform;
		// One frame of about 1/60 s with the mouse at x = 1 turns the body to a yaw of 90.
		Play("mouse 1 0", "wait 0.0167");
		Near(90, body.eulerAngles.y);
		Play("wait 0.5", "mouse 0 1", "wait 0.5", "mouse 0 0", "wait 0.5");
		Assert.InRange(body.eulerAngles.y, 150, 180);
		// The body only yaws; pitch goes to the camera alone.
		Near(0, body.forward.y, 0.001f);
		// Looking up gives a negative pitch, which eulerAngles reports as 360 minus the angle,
		// hence the subtraction.
		Assert.InRange(360 - view.eulerAngles.x, 30, 89);
		Play("mouse 0 10", "wait 1");
		// A large mouse input stops at 90 degrees of pitch, within half a degree.
		Near(90, 360 - view.eulerAngles.x, 0.5f);
		// A body placed turned in the scene keeps that yaw while the mouse rests.
		GameObject turned = new GameObject("Turned");
		turned.transform.rotation = Quaternion.Euler(0, 30, 0);
		turned.AddComponent<CharacterController>();
		turned.AddComponent<FPSCamera>().viewCamera = new GameObject("Turned View").AddComponent<Camera>();
		Play("mouse 0 0", "wait 0.5");
		Near(30, turned.transform.eulerAngles.y);
	}

	[Fact]
	public void OnlyThePlayerStartsWork()
	{
		Vehicle car = Program.cars[0];
		car.isWait = true;
		car.transform.position = Program.workTrigger.transform.position;
		Play("wait 0.5");
		// A car inside the trigger neither starts the timer nor removes the trigger.
		Assert.False(gm.isRunningTimer);
		Assert.True(Program.workTrigger);
		Play("hold Forward", "wait 0.5");
		Assert.True(gm.isRunningTimer);
		// Once the player enters, the trigger object compares false, so it has been destroyed.
		Assert.False(Program.workTrigger);
	}

	[Fact]
	public void ClockRunsTwoGameMinutesASecondAndHudShowsTheWholeScore()
	{
		UILabel clock = GameUI.instance.timerLabel;
		Play("wait 1");
		// The timer is not running, so the clock keeps showing its starting 08:59.
		Assert.Equal("08:59", clock.text);
		gm.isRunningTimer = true;
		// At two game minutes a second, 30.25 s moves the clock 60.5 minutes, from 08:59 to 09:59.
		Play("wait 30.25");
		Assert.Equal("09:59", clock.text);
		// The timer counts minutes: 7 * 60 + 5 = 425 shows as 07:05.
		gm.timer = 7 * 60 + 5;
		gm.score = 12.7f;
		Play("wait 0.1");
		Assert.Equal("07:05", clock.text);
		// The score is cut, not rounded: 12.7 shows as 12.
		Assert.Equal("12", GameUI.instance.scoreLabel.text);
	}

	[Fact]
	public void NozzleIsPickedUpToggledAndThrown()
	{
		PickUpNozzle();
		Assert.True(gun.isUsing);
		Assert.False(gun.renderer.enabled);
		Assert.True(GamePlayer.instance.fuelGunModel.gameObject.activeSelf);
		Same(GamePlayer.instance.transform.position + Vector3.up, gun.transform.position);
		Play("click 0", "wait 1");
		Assert.True(gun.isRunning && Program.hud.particles[(int)FuelType.Gasoline].isPlaying);
		// Pouring with no car attached leaves the score near -5 after one second.
		Near(-5, gm.score);
		Play("click 1", "wait 2");
		Assert.False(gun.isUsing || GamePlayer.instance.fuelGunModel.gameObject.activeSelf);
		Assert.True(gun.liquidParticle.isPlaying && gun.overflowSound.isPlaying);
		Vector3 landed = gun.transform.position;
		Play("wait 0.5");
		// Comparing strings checks that the thrown nozzle has moved further after landing.
		Assert.NotEqual(landed.ToString(), gun.transform.position.ToString());
	}

	[Fact]
	public void FillingRaisesFuelAndScoreThenOverflowCosts()
	{
		Vehicle car = Program.cars[0];
		PickUpNozzle();
		Attach(car);
		Assert.Same(car, gun.vehicle);
		Assert.True(gun.isRunning && gun.pourSound.isPlaying);
		float fuel = car.fuel, score = gm.score;
		Play("wait 4");
		// Four seconds of filling raise both fuel and score by about 20, so 5 per second.
		Near(fuel + 20, car.fuel);
		Near(score + 20, gm.score);
		Play("wait 4");
		score = gm.score;
		Play("wait 1");
		// After the next four seconds, a further second costs about 3 points while the overflow
		// effects play and the pour sound stops.
		Near(score - 3, gm.score);
		Assert.True(gun.overflowParticle.isPlaying && gun.overflowSound.isPlaying && !gun.pourSound.isPlaying);
	}

	[Fact]
	public void TakingTheNozzleBackReleasesACarOnlyFromNinety()
	{
		Vehicle car = Program.cars[0];
		PickUpNozzle();
		Attach(car);
		// Clicking again after a second detaches the nozzle, but a car below ninety keeps waiting.
		Play("wait 1", "click 0", "wait 0.1");
		Assert.True(gun.isUsing && gun.vehicle == null);
		Assert.True(car.isWait);
		// Reattaching and filling five more seconds brings the car to at least ninety, and
		// detaching then lets it drive off past its filler.
		Play("click 0", "wait 5", "click 0", "wait 1");
		Assert.True(car.fuel >= 90 && gun.isUsing);
		Assert.False(car.isWait);
		Assert.True(car.transform.position.z > car.fuelFiller.position.z - 0.1f && car.transform.position.z > 4);
	}

	[Fact]
	public void CarsAreRoutedToAStopAndItsLaneOrPassToTheRemover()
	{
		Vehicle needs = Program.cars[0], passes = Program.cars[1];
		EntrancePoint entrance = Program.entrance;
		Play("wait 2");
		// Stops map two to a lane: the lane index is the stop's index divided by 2.
		Assert.Same(entrance.lanes[System.Array.IndexOf(entrance.stopPoint, needs.stopPoint) / 2], needs.targetPoint);
		Assert.True(passes.stopPoint == null && passes.targetPoint == null);
		Transform stop = needs.stopPoint;
		Play("wait 5");
		Assert.True(needs.isWait);
		Same(stop.position, needs.transform.position);
		// Standing on the remover shows that it destroys the passing car but neither the waiting
		// car nor the player.
		GamePlayer.instance.transform.position = Program.remover.transform.position;
		Play("wait 8");
		Assert.False(passes);
		Assert.True(needs && GamePlayer.instance);
	}

	[Fact]
	public void LookingAtAWaitingCarWithinFifteenShowsItsFuel()
	{
		Vehicle car = Program.cars[0];
		GameObject panel = UIVehicleInfo.instance.gameObject;
		Play("wait 7");
		GamePlayer.instance.transform.position = car.transform.position - new Vector3(10, 0, 0);
		Play("wait 0.1");
		Assert.True(panel.activeSelf);
		// A car ten units away, inside the fifteen-unit reach, shows its fuel of 60.
		Assert.Equal("60", UIVehicleInfo.instance.fuelLabel.text);
		car.isWait = false;
		// Only a waiting car is shown; the panel hides on the next frame once it stops waiting.
		Play("wait 0.0167");
		Assert.False(panel.activeSelf);
		car.isWait = true;
		GamePlayer.instance.transform.position = car.transform.position - new Vector3(20, 0, 0);
		Play("wait 0.1");
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void HoseIsBuiltAndASnapDropsTheNozzle()
	{
		Rope hose = Program.hose;
		PickUpNozzle();
		Assert.Equal(6, hose.length);
		Assert.Same(hose.beginPivot, hose.bone.parent);
		Assert.Equal(1, hose.firstSegment.childCount);
		// A sudden upward jolt of the first segment snaps the hose and drops the nozzle within a
		// frame.
		hose.firstSegment.rigidbody.velocity = new Vector3(0, 40, 0);
		Play("wait 0.0167");
		Assert.False(gun.isUsing);
		// The scene is rebuilt mid-test so the second snap starts from a fresh hose.
		NewDay();
		PickUpNozzle();
		Attach(Program.cars[0]);
		// Snapping at the far end while attached frees the car.
		Program.hose.lastSegment.rigidbody.velocity = new Vector3(0, 40, 0);
		Play("wait 0.0167");
		Assert.True(gun.vehicle == null);
	}

	[Fact]
	public void LastSegmentIsTheOneBeforeThePinnedEndAndShrinkingIsIgnored()
	{
		Rope hose = Program.hose;
		Play("wait 0.1");
		Assert.False(hose.lastSegment.rigidbody.isKinematic);
		hose.length = 7;
		// Growing the hose to 7 makes a new last segment, pinned kinematic one unit above the end
		// pivot.
		Assert.True(hose.lastSegment.rigidbody.isKinematic);
		Same(hose.endPivot.position + Vector3.up, hose.lastSegment.position);
		hose.length = 3;
		// Setting a shorter length is ignored, leaving the hose at 7.
		Assert.Equal(7, hose.length);
	}

	[Fact]
	public void DayTurnsToSunsetThenNight()
	{
		DayNightCycle sky = Program.dayNight;
		Play("wait 0.1");
		float morning = sky.transform.forward.y;
		gm.isRunningTimer = true;
		// 16 * 60 + 45 is 16:45, where the sunset skydome is half faded in and the ambient red
		// lies midway between 0.67 and 0.588.
		gm.timer = 16 * 60 + 45;
		Play("wait 0.1");
		Assert.True(sky.transform.forward.y > morning + 0.2f);
		Near(0.5f, sky.sunsetSkydome.renderer.material.color.a, 0.01f);
		Near((0.67f + 0.588f) / 2, RenderSettings.ambientLight.r, 0.01f);
		gm.timer = 20 * 60;
		Play("mouse 1 1", "wait 0.2");
		Near(sky.nightAmbient.b, RenderSettings.ambientLight.b, 0.001f);
		Assert.True(!sky.sunLight.enabled && sky.sunLight.intensity == 0 && sky.moonLight.enabled);
		Near(0.5f, sky.moonLight.intensity, 0.001f);
		Near(1, sky.nightSkydome.renderer.material.color.a, 0.001f);
		// After the mouse turns the view, the skydome faces the same way as the camera.
		Same(Camera.main.transform.forward, Program.skydome.transform.forward);
	}

	[Fact]
	public void StationLightsFadeInOverASecondFromSix()
	{
		Light light = Program.stationLight.lights[0];
		Play("wait 0.1");
		gm.isRunningTimer = true;
		// 17:59.5 reaches 18:00 after 0.25 s at two game minutes a second; 0.1 s is too early, and
		// after 0.75 s in all the light is half of its full 2.
		gm.timer = 18 * 60 - 0.5f;
		Play("wait 0.1");
		Assert.True(!light.enabled && light.intensity == 0);
		Play("wait 0.65");
		Assert.True(light.enabled);
		Near(1, light.intensity, 0.1f);
		Play("wait 1");
		Assert.Equal(2, light.intensity);
	}

	[Fact]
	public void EndOfDayShowsTheResult()
	{
		Play("wait 0.1");
		gm.isRunningTimer = true;
		gm.score = 42;
		// The timer reaches 21:00 within the next 0.1 s, which ends the day.
		gm.timer = 21 * 60 - 0.1f;
		Play("wait 0.1");
		Assert.True(gm.isShowResult && !GamePlayer.instance.enabled && !Screen.lockCursor);
		Assert.True(Program.overlay.gameObject.activeSelf);
		Play("wait 1");
		Assert.True(Program.resultPanel.activeSelf && !Program.gamePanel.activeSelf);
		Assert.Equal("$42", Program.resultLabel.text);
		// The main camera moves to the result camera, and the overlay fades to 0 about a second
		// later.
		Same(GameUI.instance.resultCamera.transform.position, Camera.main.transform.position);
		Play("wait 1.1");
		Assert.Equal(0, Program.overlay.alpha);
	}

	[Fact]
	public void RetryStartsTheDayAgain()
	{
		GameManager first = gm;
		Play("wait 0.1");
		gm.isRunningTimer = true;
		gm.score = 42;
		gm.timer = 21 * 60 - 0.1f;
		Play("wait 1.2", "retry", "wait 0.1");
		Assert.NotSame(first, gm);
		Assert.True(GamePlayer.instance.enabled && !gm.isRunningTimer);
		Assert.Equal("08:59", GameUI.instance.timerLabel.text);
		Assert.Equal("0", GameUI.instance.scoreLabel.text);
		// The retried day puts the first car back at its start, near z = -29.5.
		Near(-29.5f, Program.cars[0].transform.position.z);
	}

	[Fact]
	public void RebuildMeshOnWakeVerifiesEveryNestedMesh()
	{
		int meshes = 0;
		void Check(Transform t)
		{
			// Every pb_Object under the station mesh is verified exactly once, four meshes in all.
			Assert.Equal(1, t.GetComponent<pb_Object>().verifyCount);
			meshes++;
			foreach (Transform child in t)
				Check(child);
		}
		Check(Program.stationMesh.transform);
		Assert.Equal(4, meshes);
	}

	[Fact]
	public void ProGridsHelpers()
	{
		Transform a = Program.hose.transform, b = Program.stationMesh.transform;
		Assert.True(new[] { a, b }.Contains(b));
		Assert.False(new[] { a }.Contains(b));
		// The sum of the components: 1 + 2 + 3 = 6.
		Assert.Equal(6, new Vector3(1, 2, 3).Sum());
		Play("wait 0.0167");
		Camera cam = Camera.main;
		// The player starts facing +x, so a point ahead is in view, while points behind or far to
		// the side are not.
		Assert.True(cam.InFrustum(new Vector3(10, 1, 0)));
		Assert.False(cam.InFrustum(new Vector3(-10, 1, 0)));
		Assert.False(cam.InFrustum(new Vector3(1, 1, 10)));
	}

	[Fact]
	public void ASecondGameManagerRemovesItself()
	{
		GameManager first = gm;
		// The second manager destroys itself, so the component it returns compares false.
		Assert.False(new GameObject("Second").AddComponent<GameManager>());
		Assert.Same(first, GameManager.instance);
	}

	[Fact]
	public void RaysListTheNearestHitFirst()
	{
		Collider far = new GameObject("Far").AddComponent<Collider>(), near = new GameObject("Near").AddComponent<Collider>();
		far.transform.position = new Vector3(9, 1, 20);
		near.transform.position = new Vector3(5, 1, 20);
		// With the default size of 1, the ray enters Near at 4.5 and Far at 8.5; the ordering
		// checked here comes from Utils.RaycastAll.
		RaycastHit[] hits = Utils.RaycastAll(new Vector3(0, 1, 20), Vector3.right, 20);
		Assert.Same(near, hits[0].collider);
		Assert.Same(far, hits[1].collider);
	}
}
