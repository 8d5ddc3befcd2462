using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The start (the host) as a child process on its own data folder, driven one command at a time as a
/// player would: each command's answer is the screen the host prints, up to its closing "----" line.
/// </summary>
public sealed class HostProcess : IDisposable
{
    readonly Process process;
    readonly BlockingCollection<string> lines = new BlockingCollection<string>();
    public readonly string DataDir;
    public string Screen { get; private set; }

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public HostProcess(string dataDir = null)
    {
        DataDir = dataDir ?? NewDataDir();
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "host.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            StandardOutputEncoding = Encoding.UTF8,
            WorkingDirectory = DataDir,
        };
        info.Environment["GAME_DATA_DIR"] = DataDir;
        process = Process.Start(info);
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); else lines.CompleteAdding(); };
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) lines.Add("stderr: " + e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        Screen = ReadScreen();
    }

    string ReadScreen()
    {
        StringBuilder sb = new StringBuilder();
        while (true)
        {
            if (!lines.TryTake(out string line, TimeSpan.FromSeconds(120)))
            {
                throw new TimeoutException("no screen from the host; so far:\n" + sb);
            }
            if (line == "----") return sb.ToString();
            sb.AppendLine(line);
        }
    }

    /// <summary>Sends one command; returns the host's answer (a refusal starting with "!" or the new screen).</summary>
    public string Send(string command)
    {
        process.StandardInput.WriteLine(command);
        process.StandardInput.Flush();
        StringBuilder sb = new StringBuilder();
        while (true)
        {
            if (!lines.TryTake(out string line, TimeSpan.FromSeconds(120))) throw new TimeoutException("no answer to " + command);
            sb.AppendLine(line);
            if (line.StartsWith("! ")) return sb.ToString();
            if (line.StartsWith("==== "))
            {
                Screen = sb + ReadScreen();
                return Screen;
            }
        }
    }

    const string ItemLine = @"^\s*\[(\d+)\] ";

    /// <summary>The number of the first item on the screen whose line holds the text.</summary>
    public int Item(string text) { return Number(ItemLine, text); }

    /// <summary>The numbers of all items on the screen whose line holds the text.</summary>
    public List<int> Items(string text) { return Numbers(ItemLine, text); }

    public int Hand(string text) { return Number(@"^\s*hand (\d+): ", text); }

    public int Character(string text) { return Number(@"^\s*char (\d+): ", text); }

    public bool Has(string text) { return Screen.Contains(text); }

    List<int> Numbers(string pattern, string text)
    {
        List<int> numbers = new List<int>();
        foreach (string line in Screen.Split('\n'))
        {
            Match m = Regex.Match(line, pattern);
            if (m.Success && line.Contains(text)) numbers.Add(int.Parse(m.Groups[1].Value));
        }
        return numbers;
    }

    int Number(string pattern, string text)
    {
        List<int> numbers = Numbers(pattern, text);
        if (numbers.Count == 0) throw new InvalidOperationException("no \"" + text + "\" on the screen:\n" + Screen);
        return numbers[0];
    }

    /// <summary>Clicks the first item whose line holds the text.</summary>
    public string Click(string text) { return Send("click " + Item(text)); }

    public void Dispose()
    {
        try
        {
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            if (!process.WaitForExit(20000)) process.Kill(true);
        }
        catch (InvalidOperationException)
        {
        }
        process.Dispose();
    }
}
