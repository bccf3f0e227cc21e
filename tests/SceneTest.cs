/*
 * Gives each test a freshly built scene, captures console output so Logged can search it, and runs
 * text commands, failing on any line for which Scene.Run returns a non-null result.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the start's scene afresh and drives it through the start's commands.
/// </summary>
public abstract class SceneTest
{
    readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        // Debug.Log writes to the console, and both the console and Scene are process-wide, so the
        // assembly attribute above keeps tests from running in parallel.
        Console.SetOut(log);
        Scene.Build();
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Assert.Null(Scene.Run(line));
    }

    protected static GameObject Get(string name) => Scene.Objects[name];

    protected static T Of<T>(string name) => Get(name).GetComponent<T>();

    protected static bool Anim(string zombie, string name) => Of<Animator>(zombie + "Graphics").GetBool(name);

    protected static string Goto(Vector3 point) => FormattableString.Invariant($"goto {point.x} {point.z}");

    /// <summary>
    /// Only whole lines match, so part of a message does not count.
    /// </summary>
    protected bool Logged(string line) => log.ToString().Split(Environment.NewLine).Contains(line);

    protected static void Angles(string name, float x, float y)
    {
        Vector3 angles = Get(name).transform.eulerAngles;
        Assert.InRange(angles.x, x - 0.01f, x + 0.01f);
        Assert.InRange(angles.y, y - 0.01f, y + 0.01f);
    }

    // Runs frames until the condition holds, failing after the given seconds.
    protected static void WaitUntil(Func<bool> condition, float seconds)
    {
        for (int frame = 0; !condition(); frame++)
        {
            // Each frame waits 0.034 s, so a limit of 4 seconds allows 120 frames, about 4.08 s.
            Assert.True(frame < seconds * 30, "timed out");
            Run("wait 0.034");
        }
    }
}
