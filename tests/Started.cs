using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// One of the built programs, started under mono from the tests' folder as its users start it; its
/// output is collected, and it is killed when disposed if it has not ended.
/// </summary>
sealed class Started : IDisposable
{
    public readonly Process Process;
    readonly StringBuilder output = new StringBuilder();

    public Started(string exe, string folder, params string[] args)
    {
        var info = new ProcessStartInfo("mono")
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = folder,
            // Each argument is quoted, so an empty one still counts; none of the tests' holds a quote.
            Arguments = string.Join(" ", new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) }.Concat(args).Select(arg => $"\"{arg}\"")),
        };
        Process = new Process { StartInfo = info };
        Process.OutputDataReceived += (sender, e) => { lock (output) output.Append(e.Data).Append('\n'); };
        Process.Start();
        Process.BeginOutputReadLine();
    }

    public string Output
    {
        get { lock (output) return output.ToString(); }
    }

    /// <summary>Waits up to 30 seconds for the output to hold the text.</summary>
    public string WaitFor(string text)
    {
        for (var waited = 0; !Output.Contains(text) && waited < 30000; waited += 100)
            Thread.Sleep(100);
        Assert.Contains(text, Output);
        return Output;
    }

    public void Dispose()
    {
        if (!Process.HasExited)
            Process.Kill();
        Process.WaitForExit(10000);
        Process.Dispose();
    }
}
