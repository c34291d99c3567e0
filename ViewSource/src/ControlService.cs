/*
 * Base for services that keep one value per control in a ListDictionary keyed by the control.
 * Subclasses use AddToList to detect the first registration and SetToList to update it.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;

abstract class ControlService
{
    #region Protected Fields
    protected ListDictionary list = new ListDictionary();
    #endregion

    #region Protected Methods
    protected bool AddToList(Control control, Object value)
    {
        if (!list.Contains(control))
        {
            list.Add(control, value);
            return true;
        }
        return false;
    }

    protected bool SetToList(Control control, Object value)
    {
        // A null value leaves the entry unchanged, so with the default GetValue the one-argument
        // SetToList does nothing.
        if (value != null)
        {
            list[control] = value;
            return true;
        }
        return false;
    }

    protected bool SetToList(Control control)
    {
        return SetToList(control, GetValue(control));
    }

    protected bool AddToList(Control control)
    {
        return AddToList(control, GetValue(control));
    }

    protected virtual Object GetValue(Control control)
    { 
        return null;
    }
    #endregion
}
