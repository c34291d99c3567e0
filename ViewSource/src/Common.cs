/*
 * Holds shared helpers and look-and-feel settings. The three static style fields are set once at
 * startup and read when controls are built. The reflection helpers let calls to members that may
 * not exist fail quietly. The background helpers swap a control's image and dispose the old one.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using System.Drawing;

abstract class Common
{
    #region Static Fields
    public static FlatStyle checkStyle = FlatStyle.Standard;

    public static FlatStyle buttonStyle = FlatStyle.Standard;

    public static BorderStyle textBoxStyle = BorderStyle.Fixed3D;
    #endregion

    #region Static Methods
    public static bool IsEmpty(String str)
    {
        // Strings of only whitespace count as empty, so "   " is treated like null.
        return str == null || str.Trim().Length == 0;
    }

    public static void InvokeMethod(Type type, String method, Object[] parameters)
    {
        try
        {
            // If the method is not found, GetMethod returns null and the call throws; every
            // failure is swallowed, so the caller gets no signal.
            type.GetMethod(method).Invoke(null, parameters);
        }
        catch
        {
        }
    }

    public static object GetProperty(Type type, String property)
    {
        return GetProperty(null, type.GetProperty(property));
    }

    public static object GetProperty(Object obj, PropertyInfo info)
    {
        try
        {
            return info == null ? null : info.GetValue(obj, null);
        }
        catch
        {
            return null;
        }
    }

    public static bool WinXPStyled
    {
        get 
        {
            Object result = GetProperty(typeof(Application), "RenderWithVisualStyles");
            // If the property can't be found or read, the result is null, and a manifest file next
            // to the executable is taken as the sign of themed rendering instead.
            return (result != null && (bool)result) || (result == null && File.Exists(Application.ExecutablePath + ".manifest"));
        }
    }

    public static void SetTransparent(Control control)
    {
        foreach (Control ctrl in control.Controls)
        {
            try
            {
                ctrl.BackColor = Color.Transparent;
            }
            catch { }
        }
    }

    public static void AssignBackground(Control control, Image image)
    {
        Image img = control.BackgroundImage;
        // The new image is set before the old one is disposed, so the control never holds a
        // disposed image.
        control.BackgroundImage = image;
        if (img != null) img.Dispose();
    }

    public static void ResetBackground(Control control)
    {
        AssignBackground(control, null);
    }
    #endregion
}
