/*
 * Runs the program as a single instance and picks control styles before the main form is built. If
 * a top-level window already has the caption, that window is brought forward and restored, and
 * this process ends. Otherwise the runtime and OS versions decide between native themed styles and
 * flat styles. The choice goes into Common's static fields, which MainForm reads in its
 * constructor.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

class TheApp
{
    public const string Caption = "View Source in IE";

    public static OperatingSystem OSVersion = Environment.OSVersion;

    /// <summary>
    /// True when the OS major version is 5 or later; set in Main.
    /// </summary>
    public static bool NextWindows = false;

    public static Version FrameworkVersion;

    [DllImport("User32.dll", EntryPoint = "FindWindow")]
    private static extern IntPtr FindWindow(string className, string caption);

    [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
    private static extern void SetForegroundWindow(IntPtr hWnd);

    [DllImport("User32.dll", EntryPoint = "ShowWindow")]
    private static extern void ShowWindow(IntPtr hWnd, int cmdShow);

    [STAThread]
    public static void Main()
    {
        IntPtr wnd = FindWindow(null, TheApp.Caption);
        if (wnd != IntPtr.Zero)
        {
            SetForegroundWindow(wnd);
            // 9 is the SW_RESTORE command, which also un-minimizes the window.
            ShowWindow(wnd, 9);
        }
        else
        {
            FrameworkVersion = typeof(object).Assembly.GetName().Version;
            NextWindows = OSVersion.Version.Major >= 5;
            // Called through reflection, so a runtime without this method just skips it.
            Common.InvokeMethod(typeof(Application), "EnableVisualStyles", null);
            // Native System buttons are used only when themed rendering is detected and the
            // framework's major version is at least 2.
            if (NextWindows && Common.WinXPStyled && FrameworkVersion.Major >= 2)
            {
                Common.checkStyle = FlatStyle.Standard;
                Common.buttonStyle = FlatStyle.System;
                Common.textBoxStyle = BorderStyle.Fixed3D;
            }
            else
            {
                Common.checkStyle = FlatStyle.Flat;
                Common.buttonStyle = FlatStyle.Popup;
                Common.textBoxStyle = BorderStyle.FixedSingle;
            }
            Application.Run(new MainForm());
        }
    }


}
