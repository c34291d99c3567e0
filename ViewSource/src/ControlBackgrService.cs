/*
 * Paints controls with a two-color linear gradient bitmap and keeps it matched to their size. One
 * private instance stores each control's two colors and its gradient flag as a string. The public
 * static overloads all lead to SetToService, which stores the entry, hooks the resize and dispose
 * events on first registration, and paints. Later size changes rebuild the bitmap from the stored
 * string, and ResetAllControls repaints every registered control, for example after the static
 * switches change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

class ControlBackgrService : ControlService
{
    #region Public Static Fields
    /// <summary>
    /// Global switch checked at paint time; when it is false, every control's background image is
    /// cleared instead of painted.
    /// </summary>
    public static bool UseGradient = true;

    /// <summary>
    /// Swaps which of the two colors the gradient starts from.
    /// </summary>
    public static bool BackGradient = false;

    public static LinearGradientMode GradientMode = LinearGradientMode.ForwardDiagonal;
    #endregion

    #region Static Fields
    private static ControlBackgrService service = new ControlBackgrService();
    #endregion

    #region Public Static Methods
    public static void ResetAllControls()
    {
        service.ResetControls();
    }

    public static void AddToService(Control control)
    {
        // The second color defaults to white, so the gradient runs from the control's current
        // BackColor to white.
        AddToService(control, control.BackColor, Color.White);
    }

    public static void AddToService(Control control, bool setChilds)
    {
        AddToService(control, control.BackColor, Color.White, setChilds);
    }

    public static void AddToService(Control control, Color color)
    {
        AddToService(control, color, Color.White);
    }

    public static void AddToService(Control control, Color color1, Color color2)
    {
        AddToService(control, color1, color2, true);
    }

    public static void AddToService(Control control, Color color1, Color color2, bool setChilds)
    {
        service.SetToService(control, color1, color2, setChilds, true);
    }

    public static void ResetGradientBackground(Control control, bool gradient)
    {
        // Re-registers the control with its current BackColor and white; passing false stores the
        // flag and clears the image instead of painting.
        service.SetToService(control, control.BackColor, Color.White, true, gradient);
    }
    #endregion

    #region Private Methods
    private void ResetControls()
    {
        foreach (Control control in list.Keys)
            this.ResetGradientBackground(control);
    }

    private void SetToService(Control control, Color color1, Color color2, bool setChilds, bool gradient)
    {
        // Example: Black and White with the gradient on give "-16777216,-1,True", which
        // ResetGradientBackground splits back into colors and a flag.
        String value = color1.ToArgb() + "," + color2.ToArgb() + "," + gradient.ToString();

        // AddToList returns true only for a new control, so the handlers are hooked once; a repeat
        // call just overwrites the stored string.
        if (!AddToList(control, value))
        {
            SetToList(control, value);
        }
        else
        {
            if (setChilds)
            {
                Common.SetTransparent(control);
            }
            control.Resize += new EventHandler(Control_Resize);
            control.Disposed += new EventHandler(Control_Disposed);
            control.SizeChanged += new EventHandler(Control_SizeChanged);
        }

        AssignBackground(control, color1, color2, gradient);
    }

    private void ResetGradientBackground(Control control)
    {
        String str = (String)list[control];
        String[] arr = str.Split(new char[] { ',' });
        AssignBackground(control, Color.FromArgb(int.Parse(arr[0])), Color.FromArgb(int.Parse(arr[1])), bool.Parse(arr[2]));
    }

    private void AssignBackground(Control control, Color color1, Color color2, bool gradient)
    {
        if (UseGradient && gradient)
            SetGradientBackground(control, color1, color2);
        else
            Common.ResetBackground(control);
    }

    private void SetGradientBackground(Control control, Color color1, Color color2)
    {
        Rectangle rect = control.ClientRectangle;
        int width = rect.Width;
        int height = rect.Height;
        // A zero width or height is skipped, because a Bitmap can't have a zero dimension.
        if (width != 0 && height != 0)
        {
            Brush brush = null;
            Bitmap bitmap = null;
            Graphics graphics = null;
            try
            {
                bitmap = new Bitmap(width, height);
                graphics = Graphics.FromImage(bitmap);
                try
                {
                    Color startColor = BackGradient ? color2 : color1;
                    Color endColor = BackGradient ? color1 : color2;
                    using (brush = new LinearGradientBrush(rect, startColor, endColor, GradientMode))
                        graphics.FillRectangle(brush, rect);
                    // The control takes over the bitmap, and Common.AssignBackground disposes the
                    // previous one.
                    Common.AssignBackground(control, bitmap);
                }
                finally
                {
                    if (graphics != null) graphics.Dispose();
                }
            }
            catch
            {
                if (graphics != null) graphics.Dispose();
                if (brush != null) brush.Dispose();
                if (bitmap != null) bitmap.Dispose();
            }
        }
    }
    #endregion

    #region Private Event Handlers
    private void Control_Resize(Object sender, EventArgs ea)
    {
        // Only drops the bitmap; SizeChanged repaints it at the new size.
        Common.ResetBackground((Control)sender);
    }

    private void Control_Disposed(Object sender, EventArgs ea)
    {
        // Frees the bitmap with the control, and lets go of the control.
        Common.ResetBackground((Control)sender);
        list.Remove(sender);
    }

    private void Control_SizeChanged(Object sender, EventArgs ea)
    {
        ResetGradientBackground((Control)sender);
    }
    #endregion
}
