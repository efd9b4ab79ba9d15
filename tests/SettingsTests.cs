/*
 * Saves and loads Settings through config.json in a temporary working directory per test, then
 * compares every public ConfigData field after Load.
 */
using System;
using System.IO;
using GpsSimulator;
using GpsSimulator.Properties;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Each test runs in a new working directory, where config.json lives; the tests of one class
/// never run in parallel.
/// </summary>
public class SettingsTests : IDisposable
{
    readonly string home = Directory.GetCurrentDirectory();
    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    public SettingsTests() => Directory.SetCurrentDirectory(dir);

    public void Dispose()
    {
        // Restored before the delete, so the temporary directory is no longer current when
        // removed.
        Directory.SetCurrentDirectory(home);
        Directory.Delete(dir, true);
    }

    static Settings Filled()
    {
        var s = new Settings();
        int n = 1;
        // Distinct values 1, 2, 3... expose a field saved or loaded into the wrong place; every
        // public field must accept an int.
        foreach (var f in typeof(ConfigData).GetFields()) f.SetValue(s, n++);
        return s;
    }

    static void AssertFields(ConfigData expected, ConfigData actual)
    {
        // Pairing the name with the value makes a failure show which field differed.
        foreach (var f in typeof(ConfigData).GetFields()) Assert.Equal((f.Name, f.GetValue(expected)), (f.Name, f.GetValue(actual)));
    }

    static void Edit(Action<JObject> change)
    {
        var obj = JObject.Parse(File.ReadAllText("config.json"));
        change(obj);
        File.WriteAllText("config.json", obj.ToString());
    }

    [Fact]
    public void SavedChangeComesBackOnNextLoad()
    {
        var s = Filled();
        s.Save();
        AssertFields(s, Settings.Load());
    }

    [Fact]
    public void FirstStartKeepsDefaultsAndLeavesConfigJson()
    {
        AssertFields(new ConfigData(), Settings.Load());
        Assert.True(File.Exists("config.json"));
    }

    [Fact]
    public void ConfigLackingAKeyFailsToLoad()
    {
        Filled().Save();
        Edit(obj => obj.Remove("LogOthers"));
        // The whole load falls back to ConfigData defaults, not just the missing field.
        AssertFields(new ConfigData(), Settings.Load());
    }

    [Fact]
    public void NonNumberIntervalLoadsAsFour()
    {
        var s = Filled();
        s.Save();
        Edit(obj => obj["Interval"] = "x");
        // The unreadable Interval is expected to load as 4 while every other field keeps its saved
        // number.
        s.Interval = 4;
        AssertFields(s, Settings.Load());
    }
}
