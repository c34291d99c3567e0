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
      var started = Open(From(args, 0, "8000"), From(args, 1, ""), From(args, 2, Directory.GetCurrentDirectory()), out var done);
      Info(done);
      if (started) {
        Work();
      }
      Console.ReadLine();
      if (started) {
        http.Stop();
      }
    } catch (Exception e) {
      Info(e.Message);
    }
  }
  static bool Open(string port, string name, string path, out string done) {
    var started = false;
    var message = "Press Enter to Exit";
    // A non-numeric first argument is taken as a folder if one exists, otherwise as the URL name,
    // and the port falls back to 8000.
    if (!uint.TryParse(port, out _)) {
      if (Directory.Exists(port)) {
        path = port;
      } else {
        name = port;
      }
      port = "8000";
    }
    // A rooted name is a folder path, not a URL segment, so it replaces the path and the name is
    // cleared.
    if (Path.IsPathRooted(name)) {
      path = name;
      name = default;
    }
    var prefix = $"http://localhost:{port}/";
    if (!IsZero(name)) {
      prefix = $"{prefix}{name}/";
    }
    LS.path = path;
    LS.name = name;
    Console.Title = Next(Next(prefix, Path.GetFileName(path)," > "), Path.GetDirectoryName(path)," > ");
    Clipboard.SetText(prefix);
    if (!HttpListener.IsSupported || !Directory.Exists(path)) {
      message = $"Can not ... {message}";
    } else {
      try {
        var listener = new HttpListener();
        http = listener;
        listener.Prefixes.Add(prefix);
        listener.Start();
        started = true;
      } catch (Exception e) {
        message = Next(message, e.Message);
      }
    }
    done = Next(Next(path, prefix), message);
    return started;
  }

  static async void Work() {
    while (http.IsListening) {
      try {
        var context = await http.GetContextAsync();
        // Each request is handled on its own task so a slow download does not stall accepting the
        // next one.
        _ = Task.Run(() => Make(context));
      } catch (Exception e) {
        Info(e.Message);
      }
    }
  }

  static async void Make(HttpListenerContext used) {
    var response = used.Response;
    var save = response.OutputStream;
    try {
      // The URL name, when there is one, is not part of the file's path.
      var file = Next(used.Request.Url.LocalPath.Substring(IsZero(name) ? 0 : name.Length + 1));
      if (IsZero(file)) {
        if (!File.Exists(file = Path.Combine(path, "index.html"))) {
          file = Path.Combine(path, "index.htm");
        }
      } else {
        file = Path.Combine(path, file);
      }
      if (IsInside(path, file) && File.Exists(file)) {
        response.StatusCode = 200;
        using (var read = File.OpenRead(file)) {
          if (Path.GetExtension(file).StartsWith(".htm")) {
            // Skips a UTF-8 byte-order mark so served pages start at their first real character; if
            // the head differs, the stream is rewound to the start.
            From(read, System.Text.Encoding.UTF8.GetPreamble());
          }
          await read.CopyToAsync(save);
        }
      } else {
        response.StatusCode = 404;
        Info($"Not found: {file}");
      }
    } catch (Exception e) {
      Info($"Error: {e.Message}");
    }
    // Closing the output stream ends the response, so it runs even after an error or a 404.
    save.Close();
  }

  static bool IsZero(string text) => string.IsNullOrWhiteSpace(text);
  static bool IsInside(string folder, string file) {
    var root = Path.GetFullPath(folder);
    if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
      root += Path.DirectorySeparatorChar;
    }
    // The root gets a trailing separator first, so a sibling folder sharing the prefix (share vs
    // share2) does not count as inside; this keeps "..\" requests out.
    return Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase);
  }
  /// <summary>
  /// Drops the leading slash of a URL path, so "/a.txt" becomes "a.txt" and "/" becomes empty,
  /// which selects the index page.
  /// </summary>
  static string Next(string text) => IsZero(text) ? text : text.Substring(1);
  static bool From(Stream stream, byte[] preamble) {
    var length = preamble.Length;
    // A file no longer than the marker is left untouched and not read, so a file holding only the
    // marker is still sent whole.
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
  static string From(string[] args, int index, string fallback) => IfZero(index < args.Length ? args[index] : default, fallback);
  static string Next(string head, string tail, string separator = "\n") => IsZero(tail) ? head : $"{head}{separator}{tail}";
  static string IfZero(string text, string fallback) => IsZero(text) ? fallback : text;
}
