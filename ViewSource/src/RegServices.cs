/*
 * Reads and writes the default value of the registry key in strVSE under HKEY_LOCAL_MACHINE, which
 * names the program used to view page source.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

class RegServices
{
    #region Static Fields
    private const string strVSE = "Software\\Microsoft\\Internet Explorer\\View Source Editor\\Editor Name";

    private static RegistryKey keyLM = Registry.LocalMachine;
    #endregion

    #region Static Properties
    public static string ViewSourceEditor
    {
        get
        {
            string path = null;
            RegistryKey key = keyLM.OpenSubKey(strVSE);
            if (key != null)
            {
                string value = key.GetValue("") as string;
                if (value != null)
                    path = value.Trim(new char[] { '"' });
                key.Close();
            }
            return path;
        }
        set
        {
            try
            {
                // Empty input deletes the key, a path to an existing file is stored, and any other
                // path is ignored without a message.
                if (Common.IsEmpty(value))
                {
                    keyLM.DeleteSubKey(strVSE, false);
                }
                else if (File.Exists(value))
                {
                    RegistryKey key = keyLM.CreateSubKey(strVSE);
                    key.SetValue("", value);
                    key.Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as being denied write access to the machine hive, are shown in
                // a message box and not passed to the caller.
                MessageBox.Show(ex.Message, "Problem", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
    #endregion
}
