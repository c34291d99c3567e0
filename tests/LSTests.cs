/*
 * Starts LS.exe through Started with a port, a URL name and a folder, waits for its report ending
 * in "Press Enter to Exit", then fetches pages over HTTP and checks status codes, bodies and the
 * "Not found" lines it prints. NewFolder builds a fresh served folder, FreePort picks a port for
 * the server, and Get turns any answered request into a status and body pair.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

public class LSTests
{
    /// <summary>
    /// Makes a new folder under the temp path with index.html (written with a UTF-8 byte-order
    /// mark), index.htm and sub/a.txt; with both index files present, a body of
    /// "&lt;p&gt;html&lt;/p&gt;" shows index.html was the one chosen.
    /// </summary>
    static string NewFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(folder, "index.html"), "<p>html</p>", new UTF8Encoding(true));
        File.WriteAllText(Path.Combine(folder, "index.htm"), "<p>htm</p>");
        File.WriteAllText(Path.Combine(folder, "sub", "a.txt"), "text in sub");
        return folder;
    }

    /// <summary>
    /// Port 0 lets the system pick a free port, and the listener is stopped at once so LS can bind
    /// it; nothing holds the port in between.
    /// </summary>
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Error statuses such as 404 arrive as a WebException carrying a response and are returned
    /// like any other; an exception with no response, as when nothing listens, leaves Get
    /// unhandled. The reader skips byte-order-mark detection, so a mark sent by the server would
    /// stay at the start of the body and fail the equality checks.
    /// </summary>
    static (HttpStatusCode, string) Get(string url)
    {
        var request = WebRequest.CreateHttp(url);
        request.Timeout = 10000;
        HttpWebResponse response;
        try
        {
            response = (HttpWebResponse)request.GetResponse();
        }
        catch (WebException e) when (e.Response != null)
        {
            response = (HttpWebResponse)e.Response;
        }
        using (response)
        using (var reader = new StreamReader(response.GetResponseStream(), new UTF8Encoding(false), false))
            return (response.StatusCode, reader.ReadToEnd());
    }

    [Fact]
    public void ServesTheFolderUnderItsNameUntilEnter()
    {
        var folder = NewFolder();
        // An existing file outside the served folder, asked for by its full path below.
        var outside = Path.GetTempFileName();
        var port = FreePort().ToString();
        var url = $"http://localhost:{port}/web/";
        using (var ls = new Started("LS.exe", folder, port, "web", folder))
        {
            // Requests are made only after the report, so the server is already listening.
            ls.WaitFor("Press Enter to Exit");
            Assert.Equal((HttpStatusCode.OK, "<p>html</p>"), Get(url));
            Assert.Equal((HttpStatusCode.OK, "text in sub"), Get(url + "sub/a.txt"));
            Assert.Equal(HttpStatusCode.NotFound, Get(url + "missing.txt").Item1);
            // A second slash makes the rest a rooted path, which Path.Combine takes as it is.
            Assert.Equal(HttpStatusCode.NotFound, Get(url + "/" + outside.TrimStart('/')).Item1);
            // The logged path is the outside file itself, which exists, yet the answer was 404.
            ls.WaitFor("Not found: " + outside);
            Assert.Contains("Not found: " + Path.Combine(folder, "missing.txt"), ls.Output);
            // An empty line is the Enter the program waits for; it must then end within 10
            // seconds.
            ls.Process.StandardInput.WriteLine();
            Assert.True(ls.Process.WaitForExit(10000));
        }
    }

    [Fact]
    public void StartReportTellsTheFolderAndUrlOrThatItCanNot()
    {
        var folder = NewFolder();
        var port = FreePort().ToString();
        // A first argument that is a folder is served on port 8000.
        using (var ls = new Started("LS.exe", Path.GetTempPath(), folder))
        {
            // Started ends each output line with '\n', so the report is the folder, the URL and
            // the prompt on three lines.
            Assert.StartsWith($"{folder}\nhttp://localhost:8000/\nPress Enter to Exit\n", ls.WaitFor("Enter"));
            Assert.Equal((HttpStatusCode.OK, "<p>html</p>"), Get("http://localhost:8000/"));
        }
        // Otherwise it is the URL name, and the current folder is served.
        using (var ls = new Started("LS.exe", folder, "site"))
            Assert.StartsWith($"{folder}\nhttp://localhost:8000/site/\nPress Enter to Exit\n", ls.WaitFor("Enter"));
        // A rooted second argument is the folder.
        using (var ls = new Started("LS.exe", Path.GetTempPath(), port, folder))
        {
            Assert.StartsWith($"{folder}\nhttp://localhost:{port}/\nPress Enter to Exit\n", ls.WaitFor("Enter"));
            Assert.Equal((HttpStatusCode.OK, "text in sub"), Get($"http://localhost:{port}/sub/a.txt"));
        }
        var missing = Path.Combine(folder, "missing");
        // An empty URL name gives a URL ending at the port's slash, and a folder that does not
        // exist gives the "Can not" report.
        using (var ls = new Started("LS.exe", folder, port, "", missing))
        {
            Assert.StartsWith($"{missing}\nhttp://localhost:{port}/\nCan not ... Press Enter to Exit\n", ls.WaitFor("Enter"));
            // Nothing is listening, so the WebException has no response and passes through Get.
            Assert.Throws<WebException>(() => Get($"http://localhost:{port}/"));
        }
    }
}
