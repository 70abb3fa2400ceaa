using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The engine stand-in and the game keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the built example, as a user runs it: `dotnet Example.dll --prefs FILE ...` with
/// the commands on standard input; keeps what it printed.
/// </summary>
internal sealed class GameRun
{
    private GameRun(string output)
    {
        Output = output;
        Screens = output.Split('\n').Where(l => l.StartsWith("screens: ")).Select(l => l.TrimEnd('\r')).ToList();
    }

    /// <summary>Everything printed on standard output.</summary>
    public string Output { get; }

    /// <summary>The screen line printed after each command, in order.</summary>
    public List<string> Screens { get; }

    public string Last
    {
        get { return Screens[Screens.Count - 1]; }
    }

    /// <summary>A fresh prefs file in a temporary folder, holding "Key=1 Other=2" as whole numbers.</summary>
    public static string NewPrefs(string values = "")
    {
        string dir = Path.Combine(Path.GetTempPath(), "brick-game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, "prefs.txt");
        if (values.Length > 0)
        {
            File.WriteAllLines(file, values.Split(' ').Select(v => v.Replace("=", "\t")));
        }
        return file;
    }

    /// <summary>Runs the example on prefs with the commands (separated by '|') and the arguments.</summary>
    public static GameRun Play(string prefs, string commands, params string[] args)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add("--prefs");
        start.ArgumentList.Add(prefs);
        foreach (string arg in args)
        {
            start.ArgumentList.Add(arg);
        }
        using (Process process = Process.Start(start))
        {
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            process.StandardInput.Write(commands.Replace('|', '\n') + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000), "the example did not end");
            Assert.Equal(0, process.ExitCode);
            return new GameRun(output);
        }
    }

    /// <summary>Starts on fresh prefs past the policy and the tutorial.</summary>
    public static GameRun PlayAccepted(string commands, params string[] args)
    {
        return Play(NewPrefs("Policy=1 TutorialFinished=1"), commands, args);
    }

    /// <summary>The text called name in a screen line, or null.</summary>
    public static string Text(string screen, string name)
    {
        Match m = Regex.Match(screen, "(?<=texts: |; )" + Regex.Escape(name) + "=([^;]*)");
        return m.Success ? m.Groups[1].Value : null;
    }

    public static int Number(string screen, string name)
    {
        Match m = Regex.Match(screen, "(?<=\\| )" + name + ": (\\d+)");
        return m.Success ? int.Parse(m.Groups[1].Value) : int.Parse(Text(screen, name));
    }

    /// <summary>A whole-number value of the prefs file, or null.</summary>
    public static int? Pref(string prefs, string key)
    {
        string line = File.ReadAllLines(prefs).FirstOrDefault(l => l.StartsWith(key + "\t"));
        return line == null ? null : int.Parse(line.Split('\t')[1]);
    }
}
