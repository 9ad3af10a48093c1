using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;

// Runs the example (the game as the player starts it) as a child process with a save folder and
// a command script on its standard input, and returns what it printed.
public static class GameRunner
{
    // How long the game may take for a script or an answer.
    const int TimeLimit = 180000;

    // A fresh, empty save folder for one test, removed when it is disposed (`using`), whether
    // the test passed or not.
    public static SaveDir NewSaveDir() => new SaveDir();

    public sealed class SaveDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        internal SaveDir() => Directory.CreateDirectory(Path);

        public static implicit operator string(SaveDir dir) => dir.Path;

        public void Dispose()
        {
            if (Directory.Exists(Path))
                Directory.Delete(Path, true);
        }
    }

    static Process StartGame(string saveDir)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = saveDir
        };
        start.ArgumentList.Add(System.IO.Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add("--save-dir");
        start.ArgumentList.Add(saveDir);
        return Process.Start(start);
    }

    // Waits for the game to end within the time limit; returns what it printed.
    static string Finish(Process process, Task<string> stdout, Task<string> stderr, string before)
    {
        if (!process.WaitForExit(TimeLimit) || !Task.WaitAll(new Task[] { stdout, stderr }, TimeLimit))
        {
            process.Kill(true);
            throw new TimeoutException("the example did not end:\n" + before);
        }
        return before + stdout.Result + stderr.Result;
    }

    public static string Run(string script, string saveDir)
    {
        using (Process process = StartGame(saveDir))
        {
            Task<string> stderr = process.StandardError.ReadToEndAsync();
            Task<string> stdout = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(script);
            process.StandardInput.Close();
            return Finish(process, stdout, stderr, string.Empty);
        }
    }

    // Starts the example for a script that is sent in parts: each Send waits until the game has
    // run the part, so a test can look at the save folder between parts. Disposing it stops a game
    // that has not ended.
    public static Session Start(string saveDir) => new Session(saveDir);

    public sealed class Session : IDisposable
    {
        readonly Process process;
        readonly Task<string> stderr;
        readonly StringBuilder output = new StringBuilder();

        internal Session(string saveDir)
        {
            process = StartGame(saveDir);
            stderr = process.StandardError.ReadToEndAsync();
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
            Task<string> line = process.StandardOutput.ReadLineAsync();
            if (!line.Wait(TimeLimit))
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
            return Finish(process, process.StandardOutput.ReadToEndAsync(), stderr, output.ToString());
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
