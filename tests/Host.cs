using System;
using System.Diagnostics;
using System.IO;

/// <summary>Runs the built start as its own process, with a fresh --data folder unless one is given, and typed commands.</summary>
static class Host
{
    public static string NewData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "brick-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string commands, string data = null, int seed = 1)
    {
        data ??= NewData();
        ProcessStartInfo info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(data);
        info.ArgumentList.Add("--seed");
        info.ArgumentList.Add(seed.ToString());
        using Process p = Process.Start(info);
        p.StandardInput.Write(commands.Replace("\r", ""));
        p.StandardInput.Close();
        var stderr = p.StandardError.ReadToEndAsync();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output + stderr.Result;
    }

    /// <summary>The output after the last "> show" line.</summary>
    public static string LastShow(string output)
    {
        int i = output.LastIndexOf("> show", StringComparison.Ordinal);
        return i < 0 ? "" : output.Substring(i);
    }
}
