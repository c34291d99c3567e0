/*
 * Tests ViewSource both as a started program and through its types reached by the alias
 * ViewSource: a second start must end while the first keeps running, MainForm shows and resets the
 * editor kept under Key in LocalMachine, RegServices stores an editor only if the file exists, and
 * ControlBackgrService gives controls gradient backgrounds that follow their size. The static
 * constructor gives every test in the class one registry folder of its own, so each test first
 * sets the value it relies on.
 */
extern alias ViewSource;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using ControlBackgrService = ViewSource::ControlBackgrService;
using MainForm = ViewSource::MainForm;
using RegServices = ViewSource::RegServices;

public class ViewSourceTests
{
    /// <summary>
    /// The editor is kept as this key's default value, the one with the empty name.
    /// </summary>
    const string Key = "Software\\Microsoft\\Internet Explorer\\View Source Editor\\Editor Name";

    // An existing program to store as the editor.
    static readonly string Program = typeof(object).Assembly.Location;

    /// <summary>
    /// With a null class name, FindWindow matches any top-level window with that caption and
    /// returns zero when there is none.
    /// </summary>
    [DllImport("User32.dll")]
    static extern IntPtr FindWindow(string className, string caption);

    static ViewSourceTests()
    {
        // Mono keeps LocalMachine in this folder; it must be set before the first registry call.
        var registry = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(registry);
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
    }

    // The name box and the path box, as MainForm shows them.
    static string[] Boxes(Form form) => form.Controls.OfType<TextBox>().Select(box => box.Text).Reverse().ToArray();

    [Fact]
    public void SecondStartRaisesTheFirstWindowAndEnds()
    {
        using (var first = new Started("ViewSource.exe", Path.GetTempPath()))
        {
            // Polls up to 30 seconds for the first instance's window, so the second start finds a
            // first one already showing.
            for (var waited = 0; FindWindow(null, ViewSource::TheApp.Caption) == IntPtr.Zero && waited < 30000; waited += 100)
                Thread.Sleep(100);
            using (var second = new Started("ViewSource.exe", Path.GetTempPath()))
                Assert.True(second.Process.WaitForExit(10000));
            Assert.False(first.Process.HasExited);
        }
    }

    [Fact]
    public void FormShowsTheStoredEditorWithoutQuotes()
    {
        using (var key = Registry.LocalMachine.CreateSubKey(Key))
            key.SetValue("", $"\"{Program}\"");
        using (var form = new MainForm())
            Assert.Equal(new[] { Path.GetFileName(Program), Program }, Boxes(form));
    }

    [Fact]
    public void BrowseStoresOnlyAnExistingProgram()
    {
        RegServices.ViewSourceEditor = "";
        // Setting a path that does not exist makes the getter return null, while an existing
        // program reads back unchanged.
        RegServices.ViewSourceEditor = Program + ".missing";
        Assert.Null(RegServices.ViewSourceEditor);
        RegServices.ViewSourceEditor = Program;
        Assert.Equal(Program, RegServices.ViewSourceEditor);
    }

    [Fact]
    public void DefaultDeletesTheKeyAndShowsNotepad()
    {
        RegServices.ViewSourceEditor = Program;
        using (var form = new MainForm())
        {
            form.Show();
            // Single fails unless exactly one button has that text; the ampersand marks the Alt
            // shortcut letter.
            form.Controls.OfType<Button>().Single(button => button.Text == "&Default").PerformClick();
            // OpenSubKey returns null for a missing key, so the whole Editor Name key is gone, not
            // only its value.
            Assert.Null(Registry.LocalMachine.OpenSubKey(Key));
            Assert.Equal(new[] { "Default (Notepad)", "" }, Boxes(form));
        }
    }

    [Fact]
    public void EscapeClosesTheForm()
    {
        using (var form = new MainForm())
        {
            form.Show();
            // ProcessDialogKey is protected, so it is called by reflection to feed Escape without
            // real keyboard input.
            typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { Keys.Escape });
            Assert.True(form.IsDisposed);
        }
    }

    [Fact]
    public void GradientFollowsTheControlsSizeAndIsLetGo()
    {
        // A Panel has no border, so its client size equals its 392 by 100 size.
        var control = new Panel { Size = new Size(392, 100), BackColor = Color.Navy };
        ControlBackgrService.AddToService(control);
        var image = control.BackgroundImage;
        Assert.Equal(control.ClientSize, image.Size);
        control.Width = 600;
        Assert.Equal(new Size(600, 100), control.BackgroundImage.Size);
        // From the back colour (no red) in one corner to white in the other.
        Assert.InRange(((Bitmap)control.BackgroundImage).GetPixel(0, 0).R, 0, 10);
        Assert.InRange(((Bitmap)control.BackgroundImage).GetPixel(599, 99).R, 245, 255);
        // Resizing disposed the first image; reading Width from a disposed GDI+ image throws
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => image.Width);
        // UseGradient is static and shared, so finally puts it back for the other tests.
        ControlBackgrService.UseGradient = false;
        try
        {
            ControlBackgrService.ResetGradientBackground(control, true);
            Assert.Null(control.BackgroundImage);
        }
        finally
        {
            ControlBackgrService.UseGradient = true;
        }
        ControlBackgrService.ResetGradientBackground(control, true);
        image = control.BackgroundImage;
        // Disposing the control clears its background image and disposes that image too.
        control.Dispose();
        Assert.Null(control.BackgroundImage);
        Assert.Throws<ArgumentException>(() => image.Width);
        // A disposed control is let go of, so redrawing all of them draws none on it.
        ControlBackgrService.ResetAllControls();
        Assert.Null(control.BackgroundImage);
    }
}
