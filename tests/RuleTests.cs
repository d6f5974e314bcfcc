/*
 * Checks the rules behind the jobs: fare rounding, localised labels, fine amounts and their floor
 * at zero, and sound lookup. It also covers the red-light direction check, route wrapping, ad
 * frequency, Escape handling, traffic behaviour and the Bézier curve. Each test starts from
 * GameTest's fresh main menu, and some change the scene builder or a scene object before driving.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Theory]
    [InlineData(true, false, 37)]
    [InlineData(false, true, 49)]
    public void BigCityAndVillageFaresRoundDown(bool bigCity, bool village, int fare)
    {
        // The flags are set on the game object after each scene build, so the route scene starts
        // with this city type; 37 and 49 are the expected whole-number fares.
        Engine.SceneBuilder = level =>
        {
            Scenes.Build(level);
            BusController scene = Engine.Find("game")?.GetComponent<BusController>();
            if (scene)
            {
                scene.itsBigCity = bigCity;
                scene.itsVillage = village;
            }
        };
        Route();
        Assert.Contains("[log] Real ticket price = " + fare, this.Printed);
    }

    [Fact]
    public void LabelsAreRussianWhenTheSystemLanguageIs()
    {
        // LANG is process-wide, so it is restored in finally even when an assert fails; GameTest
        // turns off parallel tests, so no other test runs while it is changed.
        string lang = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        try
        {
            Route();
            Assert.Equal("Маршрут №1", Text("labMarsrut"));
            Do("showShtraf 0");
            Assert.Equal("НАЕЗД НА ПЕШЕХОДА:", Text("labTypeShtraf"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANG", lang);
        }
    }

    /// <summary>
    /// Starting from 120, the fines are 150, 100, 50 and 25, and the 150 fine leaves 0 rather than
    /// -30. Money is unchanged at 14.5 s and reduced by 15.5 s.
    /// </summary>
    [Theory]
    [InlineData(0, "-150$", 0)]
    [InlineData(1, "-100$", 20)]
    [InlineData(2, "-50$", 70)]
    [InlineData(3, "-25$", 95)]
    public void FinesByTypeNeverTakeMoneyBelowZero(int type, string shown, int left)
    {
        SPlayerPrefs.SetInt("SMoney", 120);
        Route();
        Do("showShtraf " + type);
        Assert.Equal(shown, Text("labShtrafValue"));
        Do("wait 14.5");
        Assert.Equal(120, Money);
        Do("wait 1");
        Assert.Equal(left, Money);
    }

    [Fact]
    public void SoundByExactNameBeforeAPartialMatch()
    {
        Route();
        for (int i = 0; i < 40; i++)
        {
            // Forty plays of the exact name never pick hitx, and "none" plays nothing, so exactly
            // 40 lines hold "sound". Forty plays of the partial "it" pick hitx at least once.
            SoundPlayer.Instance.Play("hit");
            SoundPlayer.Instance.Play("none");
        }
        Assert.DoesNotContain("[sound] hitx", this.Printed);
        Assert.Equal(40, Regex.Matches(this.Printed, "sound").Count);
        for (int i = 0; i < 40; i++)
        {
            SoundPlayer.Instance.Play("it");
        }
        Assert.Contains("[sound] hitx", this.Printed);
        // The static PlaySound logs a message for an unknown name.
        SoundPlayer.PlaySound("none");
        Assert.Contains("No sound founded: none", this.Printed);
    }

    [Fact]
    public void RedLightPassedFacingTheSameWayIsNotFined()
    {
        Route();
        // Turned to 80 degrees, the light faces the way the bus passes it, so the bus crosses z
        // 150 without a fine.
        Engine.Find("redLight").transform.rotation = Quaternion.Euler(0f, 80f, 0f);
        Do("drive 1 0 0", "wait 11");
        Assert.True(Bus.position.z > 150f);
        Assert.False(Shown("sprShtrafi"));
    }

    [Fact]
    public void RouteWrapsToItsFirstStopForTheNextLap()
    {
        Route();
        ServeStop();
        // The served first stop is switched off. From stop 2 the next stop wraps to 0,
        // reactivating its collider and its waiting passenger at (5, 0, 1).
        GameObject first = Engine.Find("busStop0");
        Assert.False(first.GetComponent<Collider>().enabled || first.transform.FindChild("busPcgr").GetChild(1).gameObject.activeSelf);
        Game.curBusStop = 2;
        Game.CheckNextBusStop();
        Game.ActiveCurBusStop();
        Assert.Equal(0, Game.curBusStop);
        Transform waiting = first.transform.FindChild("busPcgr").GetChild(1);
        Assert.True(first.GetComponent<Collider>().enabled && waiting.gameObject.activeSelf);
        Assert.Equal(new Vector3(5f, 0f, 1f), waiting.position);
    }

    [Fact]
    public void EveryThirdDoorOpeningShowsAnInterstitial()
    {
        Route();
        // Door clicks one and two show no interstitial, the third shows one, and clicks four and
        // five add none, so there is one match in all.
        Do("wait 3.2", "OpenBusDoor_Click", "OpenBusDoor_Click");
        Assert.DoesNotContain("[ad] interstitial", this.Printed);
        Do("OpenBusDoor_Click");
        Assert.Contains("[ad] interstitial", this.Printed);
        Do("OpenBusDoor_Click", "OpenBusDoor_Click");
        Assert.Single(Regex.Matches(this.Printed, "interstitial"));
    }

    [Fact]
    public void EscapeInEachMenuState()
    {
        // Escape neither closes the reward window nor quits, and three Escapes from settings
        // return to the menu. In a route, Escape pauses, then loads level 0 with audio resumed,
        // then quits.
        Do("OnRewartButton_Click", "key Escape");
        Assert.True(Shown("rewardWindow") && !Engine.quit);
        Do("OnSettingsButton_Click", "key Escape 3");
        Assert.True(Shown("playButton") && !Engine.quit);
        Route();
        Do("key Escape");
        Assert.True(Time.timeScale == 0f && Shown("playBackButton"));
        Do("key Escape");
        Assert.True(Application.loadedLevel == 0 && !AudioListener.pause);
        Do("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TrafficCarSlowsInABrakeZone()
    {
        Route();
        // With the brake zone's target speed at 20, the car's speed is within 5 of it by z 63.
        Get<RCC_AIBrakeZone>("trafficLight").targetSpeed = 20f;
        RCC_CarControllerV3 car = Engine.Find("spawn0").transform.GetChild(0).GetComponent<RCC_CarControllerV3>();
        while (car.transform.position.z < 63f)
        {
            Engine.Frame();
        }
        Assert.InRange(car.speed, 15f, 25f);
    }

    [Fact]
    public void TrafficCarSteersAwayFromAnObstacleAndBacksUpWhenStuck()
    {
        Route();
        Transform car = Engine.Find("spawn0").transform.GetChild(0);
        // A solid box 20 wide, 3 units ahead, stops the car, which steers below -0.5 while still
        // in forward direction. Within 2 s it reverses and backs off more than 1 unit.
        Collider wall = new GameObject("wall").AddComponent<Collider>();
        wall.transform.position = car.position + new Vector3(0f, 0f, 3f);
        wall.size = new Vector3(20f, 4f, 1f);
        Do("wait 1");
        RCC_CarControllerV3 controller = car.GetComponent<RCC_CarControllerV3>();
        Assert.True(controller.speed == 0f && controller.steerInput < -0.5f);
        Assert.Equal(1, controller.direction);
        float stuckAt = car.position.z;
        Do("wait 2");
        Assert.Equal(-1, controller.direction);
        Assert.True(car.position.z < stuckAt - 1f);
    }

    [Fact]
    public void BezierPointsAtStartMiddleAndEnd()
    {
        // At t 0.5, GetPoint gives 0.25a + 0.5b + 0.25c = (0,0,0) + (2,4,0) + (2,0,1) = (4,4,1),
        // and t 0 and 1 give the end points.
        Bezier3 curve = new Bezier3(new Vector3(0f, 0f, 0f), new Vector3(4f, 8f, 0f), new Vector3(8f, 0f, 4f));
        Assert.Equal(curve.a, curve.GetPoint(0f));
        Assert.Equal(new Vector3(4f, 4f, 1f), curve.GetPoint(0.5f));
        Assert.Equal(curve.c, curve.GetPoint(1f));
    }
}
