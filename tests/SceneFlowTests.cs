/*
 * Follows scene changes between the intro screens (scene 2), the welcome view with the 3D ship
 * (scene 1) and the ship screen (scene 3), and checks ship colour, gyro tilt and star speed.
 * ShipColor reads the replacement colour from the Ship renderer's first material.
 */
using UnityEngine;
using Xunit;

public class SceneFlowTests : GameTest
{
    static Color ShipColor => Get<MeshRenderer>("Ship").materials[0].GetColor("_ReplacementColor");

    [Fact]
    public void ScreensLeadToTheShipAndTheShipModelsSwitchBetweenWelcomeAndShip()
    {
        Saved.FullCrew();
        StartAt(2);
        Do("click Next");
        Assert.Equal(TypeScene.ThreeShips, TransitionManager.I.GetTypeOfCurrentScene());
        Do("click Next");
        Assert.Equal(3, Scene);
        // A crew member added here must still be on the figure after the round trip to the welcome
        // view.
        Get<HumanFigure>("Figure_Friends").Fill(new Human("Ann"));

        Do("click Ship3DModel");
        Run(0.5f);
        Assert.Equal(TypeScene.Welcome, TransitionManager.I.GetTypeOfCurrentScene());
        Assert.False(Obj("ColorToolbar").activeSelf);

        Do("click Ship");
        Run(0.5f);
        Assert.Equal(3, Scene);
        Assert.Equal("Ann", Get<HumanFigure>("Figure_Friends").Humans.Single().Name);

        var ship = ShipScreenInit.I;
        // Reloading stays on scene 3 but yields a new ShipScreenInit instance.
        TransitionManager.I.ReloadScene();
        Run(0.1f);
        Assert.Equal(3, Scene);
        Assert.NotSame(ship, ShipScreenInit.I);
    }

    [Fact]
    public void ColourButtonsTintTheShipAndTheColourIsBackAfterARestart()
    {
        Saved.FullCrew();
        StartAt(3);
        UsePart("Part_Radio");
        Do("click SettingsColor");
        Assert.Equal(1, Scene);
        Assert.True(Obj("ColorToolbar").activeSelf);
        Do("click ColorRed");
        // ColorRed gives 223, 15, 31, which is DF0F1F in hex, and that hex is what gets saved and
        // restored.
        Assert.Equal(new Color32(223, 15, 31, 255), (Color32)ShipColor);
        Assert.Equal("DF0F1F", UserData.I.ColorShipHex);
        Do("click Ship");
        Run(0.5f);

        StartAt(1);
        Assert.Equal(new Color32(223, 15, 31, 255), (Color32)ShipColor);
    }

    [Fact]
    public void GyroTiltsTheShipWithinItsLimitsAndItEasesBack()
    {
        StartAt(1);
        var ship = Obj("Ship").transform;
        var planet = Obj("Planet").transform;
        // A 30-degree tilt on both axes is clamped: after three seconds x lies between 15 and 20
        // and z between 5 and 10, with the ship shifted sideways by 0.3 to 0.5.
        Do("tilt 30 30");
        Run(3f);
        var tilted = ship.eulerAngles;
        Assert.True(tilted.x > 15 && tilted.x <= 20.01f, "x " + tilted.x);
        Assert.True(tilted.z > 5 && tilted.z <= 10.01f, "z " + tilted.z);
        Assert.True(ship.position.x <= 0.5f && ship.position.x > 0.3f);

        // Back at zero the ship eases to level and centre within four seconds while the planet
        // keeps turning.
        Do("tilt 0 0");
        Run(4f);
        Assert.True(ship.eulerAngles.x < 1 || ship.eulerAngles.x > 359, "x " + ship.eulerAngles.x);
        Assert.True(Mathf.Abs(ship.position.x) < 0.05f);
        Assert.True(planet.eulerAngles.z > 0);
    }

    [Fact]
    public void EnvironmentPicksStarSpeedByTheLowestTankAndBoostsWhileExtraTimeLasts()
    {
        PlayerPrefs.SetFloat("CountFuel", 80);
        PlayerPrefs.SetFloat("CountO2", 55);
        StartAt(1);
        // Fuel 80 and O2 55 make 55 the lowest tank, which gives star speed 0.3 and the middle
        // flame lifetime.
        Assert.Equal(0.3f, Get<StarBackgroundController>("Stars").Speed);
        Assert.Equal(Enviroment3DController.START_LIFETIME_MIDDLE, Get<ParticleSystem>("EngineFireLeft").startLifetime);

        // An ExtraFireTime of 2 boosts the stars to 5 in the welcome scene until it runs out.
        UserData.I.ExtraFireTime = 2f;
        TransitionManager.I.LoadWelcomeScene(false);
        Run(0.5f);
        Assert.Equal(5f, Get<StarBackgroundController>("Stars").Speed);
        Run(2f);
        Assert.Equal(0.3f, Get<StarBackgroundController>("Stars").Speed);
    }
}
