using System;
using System.Diagnostics;
using System.IO;

// Runs the example (the game as the player starts it) as a child process with a save folder and
// a command script on its standard input, and returns what it printed.
public static class GameRunner
{
    // A fresh, empty save folder for one test.
    public static string NewSaveDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string script, string saveDir)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = saveDir
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add("--save-dir");
        start.ArgumentList.Add(saveDir);
        using (Process process = Process.Start(start))
        {
            var stderr = process.StandardError.ReadToEndAsync();
            var stdout = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(script);
            process.StandardInput.Close();
            if (!process.WaitForExit(180000))
            {
                process.Kill(true);
                throw new TimeoutException("the example did not end:\n" + stdout.Result);
            }
            return stdout.Result + stderr.Result;
        }
    }

    // Starts the example for a script that is sent in parts: each Send waits until the game has
    // run the part, so a test can look at the save folder between parts. Disposing it stops a game
    // that has not ended.
    public static Session Start(string saveDir) => new Session(saveDir);

    public sealed class Session : IDisposable
    {
        readonly Process process;
        readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

        internal Session(string saveDir)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = saveDir
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            start.ArgumentList.Add("--save-dir");
            start.ArgumentList.Add(saveDir);
            process = Process.Start(start);
        }

        // Runs the commands, then a `show`, and returns what they printed.
        public string Send(string script)
        {
            process.StandardInput.Write(script + "show\n");
            process.StandardInput.Flush();
            int from = output.Length;
            string line;
            while ((line = ReadLine()) != null)
            {
                output.Append(line).Append('\n');
                if (line == "--- end ---")
                    break;
            }
            return output.ToString(from, output.Length - from);
        }

        string ReadLine()
        {
            System.Threading.Tasks.Task<string> line = process.StandardOutput.ReadLineAsync();
            if (!line.Wait(180000))
            {
                process.Kill(true);
                throw new TimeoutException("the example did not answer:\n" + output);
            }
            return line.Result;
        }

        // Ends the input and returns everything the game printed.
        public string End()
        {
            process.StandardInput.Close();
            output.Append(process.StandardOutput.ReadToEnd());
            process.WaitForExit();
            return output.ToString();
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill(true);
            process.Dispose();
        }
    }

    // The last screen printed by `show`, from "--- screen ---" to "--- end ---".
    public static string LastScreen(string output)
    {
        int start = output.LastIndexOf("--- screen ---", StringComparison.Ordinal);
        int end = output.IndexOf("--- end ---", Math.Max(start, 0), StringComparison.Ordinal);
        return start < 0 || end < 0 ? string.Empty : output.Substring(start, end - start);
    }
}
