/*
 * Checks the fuel and oxygen tanks on the ship screen: draining over time away, refills from the
 * fuel pipe and figure clicks, and how the lowest tank sets flame size, star speed and gauge
 * sprites. Fuel and O2 read the live UserData values.
 */
using UnityEngine;
using Xunit;

public class TanksTests : GameTest
{
    static float Fuel => UserData.I.CountFuel;
    static float O2 => UserData.I.CountO2;

    [Fact]
    public void TimeAwayDrainsTheTanksByWholeHoursFromAColdStart()
    {
        Saved.FullCrew();
        PlayerPrefs.SetFloat("CountFuel", 50);
        PlayerPrefs.SetFloat("CountO2", 40);
        // Ticks two hours back drains both tanks by 16 on start; TicksRefresh a day back makes at
        // least one figure pulsate with a need-call key.
        PlayerPrefs.SetString("Ticks", DateTime.Now.AddHours(-2).Ticks.ToString());
        PlayerPrefs.SetString("TicksRefresh", DateTime.Now.AddDays(-1).Ticks.ToString());
        StartAt(3);
        Assert.Equal(34, Fuel);
        Assert.Equal(24, O2);
        // Ticks is moved up to now, and the O2 gauge shows 24 as 0.24.
        Assert.True(DateTime.Now.Ticks - UserData.I.Ticks < TimeSpan.TicksPerMinute);
        Assert.Equal(0.24f, Get<SpriteProgressBarController>("O2Gauge").Value, 3);
        Assert.Contains(Overseer.I.Humans, h => h.IsPulsate && PlayerPrefs.HasKey(h.name + "_need_call"));

        // Fifty minutes is under a whole hour, so regaining focus drains nothing.
        UserData.I.Ticks = DateTime.Now.AddMinutes(-50).Ticks;
        Do("focus on");
        Assert.Equal(34, Fuel);
    }

    [Fact]
    public void FuelTankPipeAddsFuelWhenItEndsAndAFigureClickAddsOxygen()
    {
        Saved.FullCrew();
        StartAt(3);
        // Tapping the tank turns the pipe on, and fuel rises only when it ends, from 15 to 66, a
        // gain of 51.
        Do("click Part_FuelTank");
        Assert.True(Get<Animator>("Path10_Segment0").GetBool("IsOn"));
        Assert.Equal(15, Fuel);
        Run(2.5f);
        Assert.False(Get<Animator>("Path10_Segment0").GetBool("IsOn"));
        Assert.Equal(66, Fuel);

        // Only the first figure click adds oxygen; a second one leaves 29.
        Do("click Figure_Mentor");
        Assert.Equal(29, O2);
        Do("click Figure_Mentor");
        Assert.Equal(29, O2);
    }

    [Fact]
    public void FlameAndStarsFollowTheLowestTankAndAFullTankBoostsAcrossScenesThenEasesToHigh()
    {
        Saved.FullCrew();
        PlayerPrefs.SetFloat("CountO2", 100);
        PlayerPrefs.SetFloat("CountFuel", 60);
        StartAt(3);
        var flame = Get<ParticleSystem>("FlameLeft");
        var stars = Get<StarBackgroundControllerNew>("StarsNew");
        // With O2 at 100, fuel is always the lowest tank, so it alone picks each flame size and
        // star speed.
        foreach (var (fuel, size, speed) in new[] { (80f, 165f, 0.5f), (60f, 130f, 0.3f), (20f, 100f, 0.1f), (10f, 70f, 0.025f) })
        {
            UserData.I.CountFuel = fuel;
            Assert.Equal(size, flame.startSize);
            Assert.Equal(speed, stars.Speed);
        }

        UserData.I.CountFuel = 60;
        // Adding 51 to 60 fills the tank and starts the afterburner boost, which lasts across a
        // trip to the welcome view and back and then eases to the high flame once ExtraFireTime
        // has passed.
        ShipTanksController.I.AddFuelPrecent(51);
        Run(0.5f);
        Assert.Equal(FireShipController.START_SIZE_EXTRA, flame.startSize);
        Assert.True(AudioManager.I.IsPlaying("afterburner"));
        Do("click Ship3DModel");
        Do("click Ship");
        Run(0.5f);
        flame = Get<ParticleSystem>("FlameLeft");
        Assert.Equal(FireShipController.START_SIZE_EXTRA, flame.startSize);
        Assert.Equal(FireShipController.SPEED_STARS_EXTRA, Get<StarBackgroundControllerNew>("StarsNew").Speed);
        Run(UserData.I.ExtraFireTime + 1.5f);
        Assert.InRange(flame.startSize, FireShipController.START_SIZE_HIGH, FireShipController.START_SIZE_HIGH + 2);
        Assert.False(AudioManager.I.IsPlaying("afterburner"));
    }

    [Fact]
    public void GaugesPickTheirSpriteAndTheFKeyRebroadcastsFuelToTheStars()
    {
        Saved.FullCrew();
        PlayerPrefs.SetFloat("CountFuel", 50);
        StartAt(3);
        Assert.Equal("gauge_2", Get<SpriteRenderer>("FuelGauge").sprite.texture.name);
        ShipTanksController.I.SetFuelValue(100);
        Assert.Equal("gauge_0", Get<SpriteRenderer>("FuelGauge").sprite.texture.name);

        Get<StarBackgroundController>("Stars").SetSpeed(3);
        // F replaces the manually set speed of 3 with the fuel-derived value, 0.001 here.
        Do("key F");
        Assert.Equal(0.001f, Get<StarBackgroundController>("Stars").Speed, 5);
    }
}
