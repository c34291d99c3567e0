/*
 * A small static file server for local use. Main takes the port, an optional URL name and a folder
 * from the command line, with defaults of 8000, no name and the current directory. Open builds a
 * localhost prefix, stores the name and folder in shared static fields, copies the prefix to the
 * clipboard and starts an HttpListener. Accept then hands each request to Respond on the thread
 * pool. Respond maps the URL path onto the folder, and the listener stops once Enter is pressed.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

static class LS {
  static string path;
  static string name;
  static void Info(string message) {
    Console.WriteLine(message);
  }
  static HttpListener http;
  [STAThread]
  static void Main(string[] args) {
    try {
      var started = Open(Argument(args, 0, "8000"), Argument(args, 1, ""), Argument(args, 2, Directory.GetCurrentDirectory()), out var report);
      Info(report);
      if (started) {
        // Accept is async void, so it returns at its first await and Main goes on to wait for
        // Enter while requests are served.
        Accept();
      }
      Console.ReadLine();
      if (started) {
        http.Stop();
      }
    } catch (Exception e) {
      Info(e.Message);
    }
  }
  static bool Open(string port, string name, string path, out string report) {
    var started = false;
    var message = "Press Enter to Exit";
    if (!uint.TryParse(port, out _)) {
      if (Directory.Exists(port)) {
        path = port;
      } else {
        name = port;
      }
      port = "8000";
    }
    // A rooted name is treated as the folder, so "LS 8080 C:\site" serves C:\site with no name in
    // the URL.
    if (Path.IsPathRooted(name)) {
      path = name;
      name = default;
    }
    var prefix = $"http://localhost:{port}/";
    if (!IsBlank(name)) {
      prefix = $"{prefix}{name}/";
    }
    LS.path = path;
    LS.name = name;
    Console.Title = Append(Append(prefix, Path.GetFileName(path)," > "), Path.GetDirectoryName(path)," > ");
    // Clipboard access needs the STA thread that Main is marked with.
    Clipboard.SetText(prefix);
    if (!HttpListener.IsSupported || !Directory.Exists(path)) {
      message = $"Can not ... {message}";
    } else {
      try {
        http = new HttpListener();
        http.Prefixes.Add(prefix);
        http.Start();
        started = true;
      } catch (Exception e) {
        message = Append(message, e.Message);
      }
    }
    report = Append(Append(path, prefix), message);
    return started;
  }

  static async void Accept() {
    while (http.IsListening) {
      try {
        var context = await http.GetContextAsync();
        _ = Task.Run(() => Respond(context));
      } catch (Exception e) {
        Info(e.Message);
      }
    }
  }

  static async void Respond(HttpListenerContext context) {
    var response = context.Response;
    var output = response.OutputStream;
    try {
      // The URL name, when there is one, is not part of the file's path.
      var file = DropLeadingSlash(context.Request.Url.LocalPath.Substring(IsBlank(name) ? 0 : name.Length + 1));
      if (IsBlank(file)) {
        if (!File.Exists(file = Path.Combine(path, "index.html"))) {
          file = Path.Combine(path, "index.htm");
        }
      } else {
        file = Path.Combine(path, file);
      }
      // The IsInside check rejects requests such as "../x", which Path.Combine would resolve to a
      // file outside the folder.
      if (IsInside(path, file) && File.Exists(file)) {
        response.StatusCode = 200;
        using (var read = File.OpenRead(file)) {
          // For .htm and .html files, a leading UTF-8 byte order mark is not sent.
          if (Path.GetExtension(file).StartsWith(".htm")) {
            SkipPreamble(read, System.Text.Encoding.UTF8.GetPreamble());
          }
          await read.CopyToAsync(output);
        }
      } else {
        response.StatusCode = 404;
        Info($"Not found: {file}");
      }
    } catch (Exception e) {
      Info($"Error: {e.Message}");
    }
    output.Close();
  }

  static bool IsBlank(string text) => string.IsNullOrWhiteSpace(text);
  static bool IsInside(string folder, string file) {
    var root = Path.GetFullPath(folder);
    // Without the trailing separator, root "C:\site" would also match files in "C:\site2".
    if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
      root += Path.DirectorySeparatorChar;
    }
    return Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase);
  }
  static string DropLeadingSlash(string text) => IsBlank(text) ? text : text.Substring(1);
  static bool SkipPreamble(Stream stream, byte[] preamble) {
    var length = preamble.Length;
    // Files no longer than the preamble are sent whole, and a mismatch rewinds the stream to 0.
    if (stream.Length <= length) {
      return false;
    }
    var head = new byte[length];
    stream.Read(head, 0, length);
    for (var index = 0; index < length; ++index) {
      if (preamble[index] != head[index]) {
        stream.Position = 0;
        return false;
      }
    }
    return true;
  }
  static string Argument(string[] args, int index, string fallback) => IfBlank(index < args.Length ? args[index] : default, fallback);
  /// <summary>
  /// A blank tail returns head unchanged, so an empty message adds no separator.
  /// </summary>
  static string Append(string head, string tail, string separator = "\n") => IsBlank(tail) ? head : $"{head}{separator}{tail}";
  static string IfBlank(string text, string fallback) => IsBlank(text) ? fallback : text;
}
