/*
 * Starts the built game, example.dll, as a separate dotnet process with a --data folder and a
 * --seed, and drives it with text commands. Run sends a whole script, closes input and returns
 * standard output followed by standard error. Session keeps the process open, sends commands one
 * at a time and reads each screen a "show" prints into Log. AutoPlay uses those screens to steer a
 * swipe-mode game.
 */
using System;
using System.Diagnostics;
using System.IO;

/// <summary>Runs the built start as its own process, with a fresh --data folder unless one is given, and typed commands.</summary>
static class Host
{
    public static string NewData()
    {
        // The GUID in "N" form has no hyphens, and each call gets its own empty folder, so runs
        // that should share a save must pass the same folder in.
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
        // Carriage returns are removed so a script with Windows line endings gives the game the
        // same commands.
        p.StandardInput.Write(commands.Replace("\r", ""));
        p.StandardInput.Close();
        // Standard error is read in the background while standard output is read to the end, so
        // neither pipe can fill and stall the child.
        var stderr = p.StandardError.ReadToEndAsync();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output + stderr.Result;
    }

    /// <summary>A run in swipe mode played by Session.AutoPlay for the given seconds; everything it printed.</summary>
    public static string AutoPlay(string data, float seconds)
    {
        Session game = new Session(data);
        foreach (string c in new[] { "toggle SwipeToggle on", "click SettingsStartButton", "wait 3", "down SwipeArea" }) game.Send(c);
        game.AutoPlay(seconds);
        return game.Finish();
    }
}

/// <summary>The start kept open: commands one at a time, each screen read as it comes.</summary>
sealed class Session : System.IDisposable
{
    readonly Process process;
    bool closed;
    public readonly System.Text.StringBuilder Log = new System.Text.StringBuilder();

    public Session(string data, int seed = 1)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
        foreach (string a in new[] { "--data", data, "--seed", seed.ToString() }) info.ArgumentList.Add(a);
        process = Process.Start(info);
    }

    public void Send(string command) { process.StandardInput.WriteLine(command); }

    public string Show()
    {
        Send("show");
        System.Text.StringBuilder screen = new System.Text.StringBuilder();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null)
        {
            screen.AppendLine(line);
            // A screen ends at the first empty line after a "scene: " line has been read; if the
            // output ends first, ReadLine gives null and the partial screen is returned.
            if (line.Length == 0 && screen.ToString().Contains("scene: ")) break;
        }
        Log.Append(screen);
        return screen.ToString();
    }

    /// <summary>Plays in swipe mode: the finger follows the ball, or a falling crate while the ball is high; yes to the ad when the lives run out.</summary>
    public void AutoPlay(float seconds)
    {
        bool touching = false;
        for (float t = 0; t < seconds; t += 0.1f)
        {
            string screen = Show();
            if (screen.Contains("WATCH AN AD")) { Send("click YesButton"); Send("wait 5"); }
            var ball = System.Text.RegularExpressions.Regex.Match(screen, @"ball \(([-\d.]+), ([-\d.]+)\)");
            if (ball.Success)
            {
                float x = float.Parse(ball.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
                float y = float.Parse(ball.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
                var drop = System.Text.RegularExpressions.Regex.Match(screen, @"drops: \(([-\d.]+),");
                if (drop.Success && y > -1.5f) x = float.Parse(drop.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
                // Y -4.05 is where the ball rests on the paddle; there the finger alternates
                // between lifting and touching at screen x 800, giving a fresh touch every second
                // step. Otherwise world x maps to screen x as x times 50 plus 512, so a ball at x
                // 2 gives "touch 612 100".
                bool resting = System.Math.Abs(y + 4.05f) < 0.01f;
                if (resting && touching) { Send("untouch"); touching = false; }
                else if (resting) { Send("touch 800 100"); touching = true; }
                else { Send("touch " + (int)(x * 50 + 512) + " 100"); touching = true; }
            }
            Send("wait 0.1");
        }
    }

    /// <summary>Ends the run and gives everything it printed.</summary>
    public string Finish()
    {
        Dispose();
        return Log.ToString();
    }

    public void Dispose()
    {
        // The flag makes a second call do nothing, so Finish followed by Dispose closes the
        // process once.
        if (closed) return;
        closed = true;
        process.StandardInput.Close();
        Log.Append(process.StandardOutput.ReadToEnd());
        process.WaitForExit();
        process.Dispose();
    }
}
