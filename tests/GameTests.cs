/*
 * Checks the level end to end: xUnit builds a new GameTests for each test, so each starts from a
 * freshly loaded level with the clock, timers and input reset, then drives it through
 * InputAction.device, the scripts' handlers and Engine.Run or Engine.Step, and asserts on
 * positions, flags and texts.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using Xunit;
using Numerics = System.Numerics;

// One class: the tests share the engine, so none may run at once.
public class GameTests
{
    Level level = Level.Load();

    float Intensity => level.cycle.allLights[0].GetComponent<Light>().intensity;

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.05f);

    [Fact]
    public void MoveWalksTheIsometricDiagonalAndStopsOnRelease()
    {
        // Forward input for 1 s, 50 steps, ends 2 units along the x-z diagonal, 1.41 on each axis,
        // facing that way.
        InputAction.device["Move"] = new Vector3(0, 0, 1);
        Engine.Run(1);
        Near(new Vector3(1.41f, 0, 1.41f), level.player.transform.position);
        Near(new Vector3(0.71f, 0, 0.71f), Numerics.Vector3.Transform(Numerics.Vector3.UnitZ, level.player.transform.rotation));
        Assert.True(level.controls.an.GetBool("IsWalking"));
        InputAction.device["Move"] = Vector3.zero;
        Engine.Run(1);
        Near(new Vector3(1.41f, 0, 1.41f), level.player.transform.position);
        Assert.False(level.controls.an.GetBool("IsWalking"));
    }

    [Fact]
    public void ScanSpendsOneChargeForTwoSeconds()
    {
        // The second scan, made while the first is active, spends nothing: 3 charges fall only to
        // 2, and the camera closes between 1.9 and 2.1 s.
        level.controls.OnScan(default);
        level.controls.OnScan(default);
        Engine.Run(1.9f);
        Assert.True(level.controls.ghostCam.activeSelf);
        Assert.Equal("Scans charges : 2", level.controls.scanCount.text);
        Engine.Run(0.2f);
        Assert.False(level.controls.ghostCam.activeSelf);
        level.controls.scanCharges = 0;
        level.controls.OnScan(default);
        Assert.False(level.controls.ghostCam.activeSelf);
        Assert.Equal(0, level.controls.scanCharges);
    }

    [Fact]
    public void TutoTogglesThePanel()
    {
        level.controls.OnTuto(default);
        Assert.True(level.controls.tuto.activeSelf);
        level.controls.OnTuto(default);
        Assert.False(level.controls.tuto.activeSelf);
    }

    [Fact]
    public void LightsFlashDimAndGoDarkEachCycle()
    {
        // With cycleTime 10, the warning comes on between 7.9 and 8.1 s; the lights then read 3 at
        // 10.5 s, 2 at 12.5 s and 0, with the ghost hidden, at 15.5 s.
        Engine.Run(7.9f);
        Assert.False(level.cycle.indicator.activeSelf);
        Engine.Run(0.2f);
        Assert.True(level.cycle.indicator.activeSelf);
        Engine.Run(2.4f);
        Assert.Equal((3, true, true, "Fuses left : 2"), (Intensity, level.ghost.activeSelf, level.cycle.lightOn, level.cycle.fusesNumber.text));
        Engine.Run(2);
        Assert.Equal(2, Intensity);
        Engine.Run(3);
        Assert.Equal((0, false, false), (Intensity, level.ghost.activeSelf, level.cycle.lightOn));
        Engine.Run(10);
        Assert.Equal("Last fuse !", level.cycle.fusesNumber.text);
    }

    [Fact]
    public void AfterTheLastFuseThePlayerLosesWhereTheyStand()
    {
        // With cycleMax 3, after 40.5 s the loss, the credits and intensity 3 hold, and Move input
        // no longer shifts the player.
        Engine.Run(40.5f);
        Assert.Equal((true, true, 3, ""), (level.cycle.looseText.activeSelf, level.cycle.credits.activeSelf, Intensity, level.cycle.fusesNumber.text));
        var position = level.player.transform.position;
        InputAction.device["Move"] = new Vector3(1, 0, 0);
        Engine.Run(2);
        Near(position, level.player.transform.position);
    }

    [Fact]
    public void GhostRoamsOverGroundThenWalksAwayThenSprints()
    {
        var agent = level.ghost.GetComponent<NavMeshAgent>();
        // At x 52 the ghost stands past the ground's edge at 50; every roam target must lie on the
        // ground and within walkPointRange 5 on each axis, so at most 5√2 away.
        level.ghost.transform.position = new Vector3(52, 0, 10);
        for (int step = 0; step < 400; step++)
        {
            Engine.Step();
            Assert.True(!agent.hasPath || agent.destination.x <= 50 && (agent.destination - level.ghost.transform.position).magnitude <= 5 * MathF.Sqrt(2));
            Assert.Equal(1, agent.speed);
        }
        // A player 5 units behind, inside sightRange 6 but beyond fleeRange 3, sets the target
        // mirrored through the ghost: a player at ghost z − 5 gives a target at ghost z + 5.
        level.player.transform.position = level.ghost.transform.position - new Vector3(0, 0, 5);
        Engine.Step();
        Near(level.ghost.transform.position * 2 - level.player.transform.position, agent.destination);
        Assert.Equal(1, agent.speed);
        // Kept 2 units away, inside fleeRange 3, for 150 steps (3 s), the ghost ends at speedBoost
        // and accelBoost.
        for (int step = 0; step < 150; step++)
        {
            level.player.transform.position = level.ghost.transform.position - new Vector3(0, 0, 2);
            Engine.Step();
        }
        Assert.Equal((1.5f, 12f), (agent.speed, agent.acceleration));
    }

    [Fact]
    public void TouchingTheGhostWinsOnlyWhileLit()
    {
        level.player.transform.position = level.ghost.transform.position;
        Engine.Step();
        Assert.False(level.ghostIA.winText.activeSelf);
        // A touch at 0.02 s wins nothing; after 10.5 s, when the lights read 3, it wins and sets
        // timeScale 0, which stops Time.time, so cycle.time stays put.
        Engine.Run(10.5f);
        level.player.transform.position = level.ghost.transform.position;
        Engine.Step();
        Assert.Equal((true, true, 0f), (level.ghostIA.winText.activeSelf, level.ghostIA.credits.activeSelf, Time.timeScale));
        var time = level.cycle.time;
        Engine.Run(1);
        Assert.Equal(time, level.cycle.time);
    }

    [Fact]
    public void SelectedGhostDrawsFleeAndSightSpheres()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        level.ghost.SendMessage("OnDrawGizmosSelected");
        // Red radius 3 matches fleeRange, and yellow radius 6 matches sightRange.
        Assert.Contains($"{Color.red} at {level.ghost.transform.position} radius 3", output.ToString());
        Assert.Contains($"{Color.yellow} at {level.ghost.transform.position} radius 6", output.ToString());
    }
}
