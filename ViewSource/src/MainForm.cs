/*
 * Builds a small window of fixed height that shows and changes the view-source editor program
 * stored in the registry. The constructor lays out the controls relative to the font height, loads
 * the current path from RegServices, and registers the form for a gradient background. The Browse
 * and Default buttons write the new choice back through RegServices. They then refresh the two
 * read-only text boxes from the path field, which is the form's only state.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Media;

class MainForm : Form
{
    #region Private Fields
    private const string strSite = "Visit site";

    private const string strMail = "Write letter";

    private const string strLinkS = "http://www.samplesoft.example/";

    private const string strLinkM = "mailto:info@samplesoft.example?subject=View Source in IE";

    /// <summary>
    /// Mirrors the registry value; null or empty means the default editor is in use.
    /// </summary>
    private string path = null;

    private TextBox boxName = new TextBox();
    private TextBox boxPath = new TextBox();

    private Button btnPath = new Button();
    private Button btnDVSE = new Button();
    private Button btnExit = new Button();

    private ToolTip toolTip = new ToolTip();

    private GroupBox group = new GroupBox();

    private LinkLabel linkMail = new LinkLabel();
    private LinkLabel linkSite = new LinkLabel();

    private OpenFileDialog dlgFile = new OpenFileDialog();
    #endregion

    #region Constructors
    public MainForm()
    {
        Text = TheApp.Caption;
        Icon = new Icon(GetType(), "Project.ico");

        // Layout units: with a font height of 13, bm is 26 and hm is 6 (integer division).
        int fh = FontHeight;
        int bm = fh * 2;
        int hm = fh / 2;

        // Positions are computed against the default client width. The later ClientSize change
        // stretches the anchored text boxes and moves the right-anchored buttons to fit the final
        // width of 392.
        int w = ClientSize.Width;

        btnPath.Parent = this;
        btnDVSE.Parent = this;
        btnExit.Parent = this;
        boxPath.Parent = this;
        boxName.Parent = this;
        group.Parent = this;
        linkMail.Parent = group;
        linkSite.Parent = group;

        toolTip.SetToolTip(btnPath, "Browse for program");
        toolTip.SetToolTip(btnDVSE, "Set to default (Notepad)");
        toolTip.SetToolTip(boxName, "Name of the program");
        toolTip.SetToolTip(boxPath, "Path of the program");
        toolTip.SetToolTip(linkSite, "Visit SampleSoft");
        toolTip.SetToolTip(linkMail, "Write to SampleSoft");

        boxName.Left = boxPath.Left = fh;

        boxPath.Anchor = boxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

        boxName.Top = fh;
        boxPath.Top = boxName.Bottom + fh;

        // The name box leaves room for the browse button. With w at 300 and fh at 13, the box
        // spans 13 to 259 and the 24-pixel button starts at 263.
        boxName.Width = w - bm * 2 - 2;
        boxPath.Width = w - bm;

        boxName.TabStop = boxPath.TabStop = false;
        boxName.ReadOnly = boxPath.ReadOnly = true;
        boxName.BackColor = boxPath.BackColor = SystemColors.Window;

        boxName.BorderStyle = boxPath.BorderStyle = Common.textBoxStyle;

        btnPath.Text = "...";
        btnExit.Text = "&Exit";
        btnDVSE.Text = "&Default";

        btnPath.Width = bm - 2;
        btnPath.Height = boxName.Height;

        btnPath.FlatStyle = Common.buttonStyle;
        btnExit.FlatStyle = Common.buttonStyle;
        btnDVSE.FlatStyle = Common.buttonStyle;

        btnExit.Click += new EventHandler(Exit_Click);
        btnPath.Click += new EventHandler(Path_Click);
        btnDVSE.Click += new EventHandler(DVSE_Click);

        btnPath.Location = new Point(w - fh - btnPath.Width, fh);
        btnExit.Location = new Point(w - fh - btnExit.Width, boxPath.Bottom + fh);
        btnDVSE.Location = new Point(btnExit.Left - fh - btnDVSE.Width, boxPath.Bottom + fh);

        btnExit.Anchor = btnPath.Anchor = btnDVSE.Anchor = AnchorStyles.Top | AnchorStyles.Right;

        group.Location = new Point(fh, btnExit.Top - hm - 2);
        group.Size = new Size(180, btnExit.Height + hm + 5);

        Font font = new Font("Comic Sans MS", 9);

        linkMail.AutoSize = linkSite.AutoSize = true;
        linkMail.Font = linkSite.Font = font;

        linkMail.Text = strMail;
        linkSite.Text = strSite;

        linkMail.TextAlign = linkSite.TextAlign = ContentAlignment.BottomLeft;

        // Centers the links vertically against the button height, offset by the group's top
        // margin.
        linkMail.Top = hm + (btnExit.Height - linkMail.Height) / 2 + 2;
        linkMail.Left = fh;

        linkSite.Top = linkMail.Top;
        linkSite.Left = linkMail.Right + fh;

        linkMail.LinkBehavior = linkSite.LinkBehavior = LinkBehavior.HoverUnderline;

        // Each link covers the whole label text and carries its target as LinkData, which
        // LinkLabel_Clicked reads.
        linkMail.Links.Add(0, strMail.Length, strLinkM);
        linkSite.Links.Add(0, strSite.Length, strLinkS);

        linkMail.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabel_Clicked);
        linkSite.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabel_Clicked);

        dlgFile.Title = "Select the program";
        dlgFile.Filter = "Executable Files|*.exe|All Files|*.*";

        path = RegServices.ViewSourceEditor;

        ShowViewSourceEditor();

        // The form is registered before the final ClientSize is set, so the size change repaints
        // the gradient at the real size; child controls become transparent over it.
        ControlBackgrService.AddToService(this);

        ClientSize = new Size(392, btnExit.Bottom + fh);

        MaximizeBox = false;

        // The starting size becomes the minimum; the height is pinned and the width may grow to
        // 800.
        MinimumSize = Size;
        MaximumSize = new Size(800, Size.Height);

        CancelButton = btnExit;
        AcceptButton = btnPath;

        StartPosition = FormStartPosition.CenterScreen;
    }
    #endregion

    #region Private Methods
    private void LinkLabel_Clicked(Object obj, LinkLabelLinkClickedEventArgs ea)
    {
        // Process.Start hands the link target to the shell, which opens it with its registered
        // handler.
        Process.Start(ea.Link.LinkData as string);
    }

    private void Exit_Click(Object sender, EventArgs ea)
    {
        Close();
    }

    private void DVSE_Click(Object sender, EventArgs ea)
    {
        // The empty string makes the RegServices setter delete the key, so the default editor is
        // used again.
        RegServices.ViewSourceEditor = path = "";
        ShowViewSourceEditor();
    }

    private void Path_Click(Object sender, EventArgs ea)
    {
        dlgFile.FileName = path;
        dlgFile.DefaultExt = "exe";
        // Browsing starts in Program Files when no editor is set, otherwise in the current
        // editor's folder.
        dlgFile.InitialDirectory = Common.IsEmpty(path) ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : Path.GetDirectoryName(path);
        if (dlgFile.ShowDialog(this) == DialogResult.OK)
        {
            RegServices.ViewSourceEditor = path = dlgFile.FileName;
            ShowViewSourceEditor();
        }
    }

    private void ShowViewSourceEditor()
    {
        boxPath.Text = path;
        boxName.Text = Common.IsEmpty(path) ? "Default (Notepad)" : Path.GetFileName(path);
    }
    #endregion
}
