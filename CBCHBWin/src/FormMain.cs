/*
 * The MDI container window of the program. On load it gets settings and an optional startup
 * project from the _LoadApplication delegate, fills the four recent-file menu items, restores the
 * saved window size, position and state, and opens that project as a FormProject child. On close
 * it writes the window state and recent list back into the same ApplicationSettings object and
 * passes it to _CloseApplication. The menu handlers open or create projects, edit preferences and
 * arrange child windows, and hand the one shared settings object to every window they open. The
 * recent-file menu items' Text is where the list lives between load and close: UpdateMRU and
 * RemoveMRU rebuild it from the items and then call UpdateMergedMenus so child menu bars show the
 * change.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace CBCHBWin
{
public class FormMain : System.Windows.Forms.Form
{
	/// <summary>
	/// The one settings object for the session; _LoadApplication may replace it through its ref
	/// parameter, and each FormProject, the batch form and frmMain_Closed all use whichever
	/// instance is held here.
	/// </summary>
	ApplicationSettings oAppSettings = new ApplicationSettings();
    private System.Windows.Forms.MainMenu menuMain;
    private System.Windows.Forms.MenuItem menuItemFile;
    private System.Windows.Forms.MenuItem menuItemFileOpen;
    /// <summary>
    /// Separator above the recent-file items; it is made visible only while at least one of the
    /// four items has text.
    /// </summary>
    private System.Windows.Forms.MenuItem menuItemFileSep98;
    /// <summary>
    /// Each recent-file item's Text holds a full project path; an empty Text marks an unused slot,
    /// which is hidden.
    /// </summary>
    private System.Windows.Forms.MenuItem menuItemFileMRU1;
    private System.Windows.Forms.MenuItem menuItemFileMRU2;
    private System.Windows.Forms.MenuItem menuItemFileMRU3;
    private System.Windows.Forms.MenuItem menuItemFileMRU4;
    private System.Windows.Forms.MenuItem menuItemFileExit;
    private System.Windows.Forms.MenuItem menuItemFileSep99;
    private System.Windows.Forms.MenuItem menuItemEdit;
    private System.Windows.Forms.MenuItem menuItemEditPreferences;
    private System.Windows.Forms.MenuItem menuItemAnalysis;
    private System.Windows.Forms.MenuItem menuItemAnalysisBatchEstimation;
    private System.Windows.Forms.MenuItem menuItemTools;
    private System.Windows.Forms.MenuItem menuItemToolsConvert;
    private System.Windows.Forms.MenuItem menuItemWindow;
    private System.Windows.Forms.MenuItem menuItemWindowCascade;
    private System.Windows.Forms.MenuItem menuItemWindowTileHorizontally;
    private System.Windows.Forms.MenuItem menuItemWindowTileVertically;
    private System.Windows.Forms.MenuItem menuItemWindowArrangeIcons;
    private System.Windows.Forms.MenuItem menuItemWindowSep1;
    private System.Windows.Forms.MenuItem menuItemWindowMinimizeAll;
    private System.Windows.Forms.MenuItem menuItemWindowRestoreAll;
    private System.Windows.Forms.MenuItem menuItemWindowCloseAll;
    private System.Windows.Forms.MenuItem menuItemHelp;
    private System.Windows.Forms.MenuItem menuItemHelpOnlineHelp;
    private System.Windows.Forms.MenuItem menuItemHelpProductManual;
    private System.Windows.Forms.MenuItem menuItemHelpSep1;
    private System.Windows.Forms.MenuItem menuItemHelpPrinoRix;
    private System.Windows.Forms.MenuItem menuItemHelpRequestSupport;
    private System.Windows.Forms.MenuItem menuItemHelpCheckNewVersion;
    private System.Windows.Forms.MenuItem menuItemHelpSep2;
    private System.Windows.Forms.MenuItem menuItemHelpAcadUse;
    private System.Windows.Forms.MenuItem menuItemHelpSep3;
    private System.Windows.Forms.MenuItem menuItemHelpAbout;
    private CtrlClippyPython ctrlClippyPython1;
    private System.Windows.Forms.MenuItem menuItemShowClippy;
    private System.ComponentModel.IContainer components;

	/// <summary>
	/// Either delegate may be null; both are checked before each call, so the form also works with
	/// no load or close callback.
	/// </summary>
	public FormMain(CBCHBApplication.LoadApplication _LoadApplication, CBCHBApplication.CloseApplication _CloseApplication)
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();

        this._LoadApplication = _LoadApplication;
        this._CloseApplication = _CloseApplication;
	}

    private CBCHBApplication.LoadApplication _LoadApplication;
    private CBCHBApplication.CloseApplication _CloseApplication;

    #region Windows Form Designer generated code
    /// <summary>
    /// File items use MergeOrder 98 for the recent group and 99 for Exit, so items a child menu
    /// merges in with a lower MergeOrder sort ahead of them. KeyPreview lets FormMain_KeyUp see F1
    /// before child controls do, and MdiList makes the Window menu list open children. The academic
    /// item and its separator start hidden and are shown by frmMain_Load only for an academic user
    /// ID.
    /// </summary>
    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormMain));
        this.menuMain = new System.Windows.Forms.MainMenu();
        this.menuItemFile = new System.Windows.Forms.MenuItem();
        this.menuItemFileOpen = new System.Windows.Forms.MenuItem();
        this.menuItemFileSep98 = new System.Windows.Forms.MenuItem();
        this.menuItemFileMRU1 = new System.Windows.Forms.MenuItem();
        this.menuItemFileMRU2 = new System.Windows.Forms.MenuItem();
        this.menuItemFileMRU3 = new System.Windows.Forms.MenuItem();
        this.menuItemFileMRU4 = new System.Windows.Forms.MenuItem();
        this.menuItemFileSep99 = new System.Windows.Forms.MenuItem();
        this.menuItemFileExit = new System.Windows.Forms.MenuItem();
        this.menuItemEdit = new System.Windows.Forms.MenuItem();
        this.menuItemEditPreferences = new System.Windows.Forms.MenuItem();
        this.menuItemAnalysis = new System.Windows.Forms.MenuItem();
        this.menuItemAnalysisBatchEstimation = new System.Windows.Forms.MenuItem();
        this.menuItemTools = new System.Windows.Forms.MenuItem();
        this.menuItemToolsConvert = new System.Windows.Forms.MenuItem();
        this.menuItemWindow = new System.Windows.Forms.MenuItem();
        this.menuItemWindowCascade = new System.Windows.Forms.MenuItem();
        this.menuItemWindowTileHorizontally = new System.Windows.Forms.MenuItem();
        this.menuItemWindowTileVertically = new System.Windows.Forms.MenuItem();
        this.menuItemWindowArrangeIcons = new System.Windows.Forms.MenuItem();
        this.menuItemWindowSep1 = new System.Windows.Forms.MenuItem();
        this.menuItemWindowMinimizeAll = new System.Windows.Forms.MenuItem();
        this.menuItemWindowRestoreAll = new System.Windows.Forms.MenuItem();
        this.menuItemWindowCloseAll = new System.Windows.Forms.MenuItem();
        this.menuItemHelp = new System.Windows.Forms.MenuItem();
        this.menuItemHelpOnlineHelp = new System.Windows.Forms.MenuItem();
        this.menuItemHelpProductManual = new System.Windows.Forms.MenuItem();
        this.menuItemHelpSep1 = new System.Windows.Forms.MenuItem();
        this.menuItemHelpPrinoRix = new System.Windows.Forms.MenuItem();
        this.menuItemHelpRequestSupport = new System.Windows.Forms.MenuItem();
        this.menuItemHelpCheckNewVersion = new System.Windows.Forms.MenuItem();
        this.menuItemHelpSep2 = new System.Windows.Forms.MenuItem();
        this.menuItemHelpAcadUse = new System.Windows.Forms.MenuItem();
        this.menuItemHelpSep3 = new System.Windows.Forms.MenuItem();
        this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
        this.menuItemShowClippy = new System.Windows.Forms.MenuItem();
        this.ctrlClippyPython1 = new CBCHBWin.CtrlClippyPython();
        this.SuspendLayout();
        // 
        // menuMain
        // 
        this.menuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuItemEdit,
            this.menuItemAnalysis,
            this.menuItemTools,
            this.menuItemWindow,
            this.menuItemHelp});
        // 
        // menuItemFile
        // 
        this.menuItemFile.Index = 0;
        this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFileOpen,
            this.menuItemFileSep98,
            this.menuItemFileMRU1,
            this.menuItemFileMRU2,
            this.menuItemFileMRU3,
            this.menuItemFileMRU4,
            this.menuItemFileSep99,
            this.menuItemFileExit});
        this.menuItemFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        this.menuItemFile.Text = "&File";
        // 
        // menuItemFileOpen
        // 
        this.menuItemFileOpen.Index = 0;
        this.menuItemFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
        this.menuItemFileOpen.Text = "&Open...";
        this.menuItemFileOpen.Click += new System.EventHandler(this.menuItemFileOpen_Click);
        // 
        // menuItemFileSep98
        // 
        this.menuItemFileSep98.Index = 1;
        this.menuItemFileSep98.MergeOrder = 98;
        this.menuItemFileSep98.Text = "-";
        // 
        // menuItemFileMRU1
        // 
        this.menuItemFileMRU1.Index = 2;
        this.menuItemFileMRU1.MergeOrder = 98;
        this.menuItemFileMRU1.Text = "MRU1";
        this.menuItemFileMRU1.Click += new System.EventHandler(this.menuItemFileMRU1_Click);
        // 
        // menuItemFileMRU2
        // 
        this.menuItemFileMRU2.Index = 3;
        this.menuItemFileMRU2.MergeOrder = 98;
        this.menuItemFileMRU2.Text = "MRU2";
        this.menuItemFileMRU2.Click += new System.EventHandler(this.menuItemFileMRU2_Click);
        // 
        // menuItemFileMRU3
        // 
        this.menuItemFileMRU3.Index = 4;
        this.menuItemFileMRU3.MergeOrder = 98;
        this.menuItemFileMRU3.Text = "MRU3";
        this.menuItemFileMRU3.Click += new System.EventHandler(this.menuItemFileMRU3_Click);
        // 
        // menuItemFileMRU4
        // 
        this.menuItemFileMRU4.Index = 5;
        this.menuItemFileMRU4.MergeOrder = 98;
        this.menuItemFileMRU4.Text = "MRU4";
        this.menuItemFileMRU4.Click += new System.EventHandler(this.menuItemFileMRU4_Click);
        // 
        // menuItemFileSep99
        // 
        this.menuItemFileSep99.Index = 6;
        this.menuItemFileSep99.MergeOrder = 99;
        this.menuItemFileSep99.Text = "-";
        // 
        // menuItemFileExit
        // 
        this.menuItemFileExit.Index = 7;
        this.menuItemFileExit.MergeOrder = 99;
        this.menuItemFileExit.Text = "&Exit";
        this.menuItemFileExit.Click += new System.EventHandler(this.menuItemFileExit_Click);
        // 
        // menuItemEdit
        // 
        this.menuItemEdit.Index = 1;
        this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemEditPreferences});
        this.menuItemEdit.MergeOrder = 1;
        this.menuItemEdit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        this.menuItemEdit.Text = "&Edit";
        // 
        // menuItemEditPreferences
        // 
        this.menuItemEditPreferences.Index = 0;
        this.menuItemEditPreferences.MergeOrder = 99;
        this.menuItemEditPreferences.Text = "P&references...";
        this.menuItemEditPreferences.Click += new System.EventHandler(this.menuItemEditPreferences_Click);
        // 
        // menuItemAnalysis
        // 
        this.menuItemAnalysis.Index = 2;
        this.menuItemAnalysis.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAnalysisBatchEstimation});
        this.menuItemAnalysis.MergeOrder = 2;
        this.menuItemAnalysis.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        this.menuItemAnalysis.Text = "&Analysis";
        // 
        // menuItemAnalysisBatchEstimation
        // 
        this.menuItemAnalysisBatchEstimation.Index = 0;
        this.menuItemAnalysisBatchEstimation.MergeOrder = 1;
        this.menuItemAnalysisBatchEstimation.Shortcut = System.Windows.Forms.Shortcut.CtrlB;
        this.menuItemAnalysisBatchEstimation.Text = "&Batch Estimation...";
        this.menuItemAnalysisBatchEstimation.Click += new System.EventHandler(this.menuItemAnalysisBatchEstimation_Click);
        // 
        // menuItemTools
        // 
        this.menuItemTools.Index = 3;
        this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemToolsConvert});
        this.menuItemTools.MergeOrder = 3;
        this.menuItemTools.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        this.menuItemTools.Text = "&Tools";
        // 
        // menuItemToolsConvert
        // 
        this.menuItemToolsConvert.Index = 0;
        this.menuItemToolsConvert.Text = "&Convert CHO to CHS...";
        this.menuItemToolsConvert.Click += new System.EventHandler(this.menuItemToolsConvert_Click);
        // 
        // menuItemWindow
        // 
        this.menuItemWindow.Index = 4;
        this.menuItemWindow.MdiList = true;
        this.menuItemWindow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemWindowCascade,
            this.menuItemWindowTileHorizontally,
            this.menuItemWindowTileVertically,
            this.menuItemWindowArrangeIcons,
            this.menuItemWindowSep1,
            this.menuItemWindowMinimizeAll,
            this.menuItemWindowRestoreAll,
            this.menuItemWindowCloseAll});
        this.menuItemWindow.MergeOrder = 4;
        this.menuItemWindow.Text = "&Window";
        // 
        // menuItemWindowCascade
        // 
        this.menuItemWindowCascade.Index = 0;
        this.menuItemWindowCascade.Text = "&Cascade";
        this.menuItemWindowCascade.Click += new System.EventHandler(this.menuItemWindowCascade_Click);
        // 
        // menuItemWindowTileHorizontally
        // 
        this.menuItemWindowTileHorizontally.Index = 1;
        this.menuItemWindowTileHorizontally.Text = "Tile &Horizontally";
        this.menuItemWindowTileHorizontally.Click += new System.EventHandler(this.menuItemWindowTileHorizontally_Click);
        // 
        // menuItemWindowTileVertically
        // 
        this.menuItemWindowTileVertically.Index = 2;
        this.menuItemWindowTileVertically.Text = "Tile &Vertically";
        this.menuItemWindowTileVertically.Click += new System.EventHandler(this.menuItemWindowTileVertically_Click);
        // 
        // menuItemWindowArrangeIcons
        // 
        this.menuItemWindowArrangeIcons.Index = 3;
        this.menuItemWindowArrangeIcons.Text = "&Arrange Icons";
        this.menuItemWindowArrangeIcons.Click += new System.EventHandler(this.menuItemWindowArrangeIcons_Click);
        // 
        // menuItemWindowSep1
        // 
        this.menuItemWindowSep1.Index = 4;
        this.menuItemWindowSep1.Text = "-";
        // 
        // menuItemWindowMinimizeAll
        // 
        this.menuItemWindowMinimizeAll.Index = 5;
        this.menuItemWindowMinimizeAll.Text = "&Minimize All";
        this.menuItemWindowMinimizeAll.Click += new System.EventHandler(this.menuItemWindowMinimizeAll_Click);
        // 
        // menuItemWindowRestoreAll
        // 
        this.menuItemWindowRestoreAll.Index = 6;
        this.menuItemWindowRestoreAll.Text = "&Restore All";
        this.menuItemWindowRestoreAll.Click += new System.EventHandler(this.menuItemWindowRestoreAll_Click);
        // 
        // menuItemWindowCloseAll
        // 
        this.menuItemWindowCloseAll.Index = 7;
        this.menuItemWindowCloseAll.Text = "C&lose All";
        this.menuItemWindowCloseAll.Click += new System.EventHandler(this.menuItemWindowCloseAll_Click);
        // 
        // menuItemHelp
        // 
        this.menuItemHelp.Index = 5;
        this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemHelpOnlineHelp,
            this.menuItemHelpProductManual,
            this.menuItemHelpSep1,
            this.menuItemHelpPrinoRix,
            this.menuItemHelpRequestSupport,
            this.menuItemHelpCheckNewVersion,
            this.menuItemHelpSep2,
            this.menuItemHelpAcadUse,
            this.menuItemHelpSep3,
            this.menuItemHelpAbout,
            this.menuItemShowClippy});
        this.menuItemHelp.MergeOrder = 5;
        this.menuItemHelp.Text = "&Help";
        // 
        // menuItemHelpOnlineHelp
        // 
        this.menuItemHelpOnlineHelp.Index = 0;
        this.menuItemHelpOnlineHelp.Text = "&Online Help";
        this.menuItemHelpOnlineHelp.Click += new System.EventHandler(this.menuItemHelpOnlineHelp_Click);
        // 
        // menuItemHelpProductManual
        // 
        this.menuItemHelpProductManual.Index = 1;
        this.menuItemHelpProductManual.Shortcut = System.Windows.Forms.Shortcut.CtrlF1;
        this.menuItemHelpProductManual.Text = "&Product Manual (PDF)";
        this.menuItemHelpProductManual.Click += new System.EventHandler(this.menuItemHelpProductManual_Click);
        // 
        // menuItemHelpSep1
        // 
        this.menuItemHelpSep1.Index = 2;
        this.menuItemHelpSep1.Text = "-";
        // 
        // menuItemHelpPrinoRix
        // 
        this.menuItemHelpPrinoRix.Index = 3;
        this.menuItemHelpPrinoRix.Text = "&Brightfield Analytics on the Web...";
        this.menuItemHelpPrinoRix.Click += new System.EventHandler(this.menuItemHelpPrinoRix_Click);
        // 
        // menuItemHelpRequestSupport
        // 
        this.menuItemHelpRequestSupport.Index = 4;
        this.menuItemHelpRequestSupport.Text = "&Request Support via Email...";
        this.menuItemHelpRequestSupport.Click += new System.EventHandler(this.menuItemHelpRequestSupport_Click);
        // 
        // menuItemHelpCheckNewVersion
        // 
        this.menuItemHelpCheckNewVersion.Index = 5;
        this.menuItemHelpCheckNewVersion.Text = "&Check for Newer Version...";
        this.menuItemHelpCheckNewVersion.Click += new System.EventHandler(this.menuItemCheckNewVersion_Click);
        // 
        // menuItemHelpSep2
        // 
        this.menuItemHelpSep2.Index = 6;
        this.menuItemHelpSep2.Text = "-";
        // 
        // menuItemHelpAcadUse
        // 
        this.menuItemHelpAcadUse.Index = 7;
        this.menuItemHelpAcadUse.Text = "Academic Use Restriction...";
        this.menuItemHelpAcadUse.Visible = false;
        this.menuItemHelpAcadUse.Click += new System.EventHandler(this.menuItemHelpAcadUse_Click);
        // 
        // menuItemHelpSep3
        // 
        this.menuItemHelpSep3.Index = 8;
        this.menuItemHelpSep3.Text = "-";
        this.menuItemHelpSep3.Visible = false;
        // 
        // menuItemHelpAbout
        // 
        this.menuItemHelpAbout.Index = 9;
        this.menuItemHelpAbout.Text = "&About CBC/HB / User ID...";
        this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemHelpAbout_Click);
        // 
        // menuItemShowClippy
        // 
        this.menuItemShowClippy.Enabled = true;
        this.menuItemShowClippy.Index = 10;
        this.menuItemShowClippy.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftF12;
        this.menuItemShowClippy.Text = "Show Clippy";
        this.menuItemShowClippy.Visible = false;
        this.menuItemShowClippy.Click += new System.EventHandler(this.menuItemShowClippy_Click);
        // 
        // ctrlClippyPython1
        // 
        this.ctrlClippyPython1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.ctrlClippyPython1.BackColor = System.Drawing.SystemColors.Control;
        this.ctrlClippyPython1.Location = new System.Drawing.Point(592, 322);
        this.ctrlClippyPython1.Name = "ctrlClippyPython1";
        this.ctrlClippyPython1.Size = new System.Drawing.Size(193, 169);
        this.ctrlClippyPython1.TabIndex = 1;
        this.ctrlClippyPython1.Visible = false;
        // 
        // FormMain
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.ClientSize = new System.Drawing.Size(792, 566);
        this.Controls.Add(this.ctrlClippyPython1);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.IsMdiContainer = true;
        this.KeyPreview = true;
        this.Menu = this.menuMain;
        this.MinimumSize = new System.Drawing.Size(800, 600);
        this.Name = "FormMain";
        this.Text = "Brightfield Analytics CBC/HB";
        this.Load += new System.EventHandler(this.frmMain_Load);
        this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyUp);
        this.Closed += new System.EventHandler(this.frmMain_Closed);
        this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            if (components != null) 
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }
    #region Clippy stuff
    /// <summary>
    /// Toggles the hidden control anchored at the bottom-right corner; its menu item is itself
    /// invisible and reached through its Ctrl+Shift+F12 shortcut.
    /// </summary>
    private void menuItemShowClippy_Click(object sender, System.EventArgs e)
    {
        ctrlClippyPython1.Visible = !ctrlClippyPython1.Visible;
    }
    #endregion
	#region Events
	private void frmMain_Load(object sender, System.EventArgs e)
	{
		// Stays empty unless the load delegate sets it; an empty path opens nothing and shows no
		// message below.
		string strProject = string.Empty;

		if (_LoadApplication != null)
        {
			// Both arguments are by reference, so after this call oAppSettings may be a different
			// object from the one created with the field.
			_LoadApplication(ref strProject, ref oAppSettings);
        }

		// MostRecentlyUsed needs at least four non-null entries here; the most recent path is
		// index 0.
		menuItemFileMRU1.Text = oAppSettings.MostRecentlyUsed[0].Trim();
		menuItemFileMRU1.Visible = (menuItemFileMRU1.Text.Length > 0);

		menuItemFileMRU2.Text = oAppSettings.MostRecentlyUsed[1].Trim();
		menuItemFileMRU2.Visible = (menuItemFileMRU2.Text.Length > 0);

		menuItemFileMRU3.Text = oAppSettings.MostRecentlyUsed[2].Trim();
		menuItemFileMRU3.Visible = (menuItemFileMRU3.Text.Length > 0);

		menuItemFileMRU4.Text = oAppSettings.MostRecentlyUsed[3].Trim();
		menuItemFileMRU4.Visible = (menuItemFileMRU4.Text.Length > 0);

		menuItemFileSep98.Visible = (menuItemFileMRU1.Visible || menuItemFileMRU2.Visible || menuItemFileMRU3.Visible || menuItemFileMRU4.Visible);

		int width = oAppSettings.ScreenSize.Width;
		int height = oAppSettings.ScreenSize.Height;

		// The saved size is raised to the form's minimum, so a saved 640x480 becomes 800x600.
		if (width < this.MinimumSize.Width)
			width = this.MinimumSize.Width;
		if (height < this.MinimumSize.Height)
			height = this.MinimumSize.Height;

		this.Size = new System.Drawing.Size(width,height);

		int x = oAppSettings.ScreenLocation.X;
		int y = oAppSettings.ScreenLocation.Y;

		// Small negative offsets down to -10 are kept, while anything further left or up is reset,
		// so (-8,-8) stays and (-200,50) becomes (0,50).
		if (x < -10)
			x = 0;
		if (y < -10)
			y = 0;

		this.Location = new System.Drawing.Point(x,y);

		FormWindowState fwsState = oAppSettings.ScreenState;

		// A window saved as minimized reopens in the normal state instead.
		if (fwsState == FormWindowState.Minimized)
			fwsState = FormWindowState.Normal;

		this.WindowState = fwsState;

		// File.Exists is false for an empty string, so an empty path falls through both branches
		// without a message.
		if (File.Exists(strProject))
		{
			try
			{
                FormProject frmProject = new FormProject(CBCHBProject.CBCHBProject.OpenProject(strProject, null, oAppSettings));
				// MdiParent, UserID and settings are set before Show so the child opens inside
				// this window with them already in place.
				frmProject.MdiParent = this;
                frmProject.UserID = new CBCHBWin.CBCHBv4UserID();
				frmProject.ApplicationSettings = oAppSettings;
				frmProject.Show();
				UpdateMRU(strProject);
			}
			catch
			{
				MessageBox.Show("The requested project could not be opened.  Please check the location and use File | Open to open the project.","Project could not open", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				// Any exception while opening drops the path from the recent list so the broken
				// entry is not offered again.
				RemoveMRU(strProject);
			}
		}
		else if (strProject != string.Empty)
		{
			MessageBox.Show("The requested project could not be found.  Please check the location and use File | Open to open the project.","Project not found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			RemoveMRU(strProject);
		}

		// set menus associated with academic use
        CBCHBCommon.IUserID userID = new CBCHBv4UserID();
		// Chained assignment: the academic item and its separator are shown or hidden together.
		menuItemHelpAcadUse.Visible = menuItemHelpSep3.Visible = (userID.Size == CBCHBCommon.ProductSize.Academic);

		if (userID.Size == CBCHBCommon.ProductSize.Academic)
			this.Text += " (Academic)";
		else if (userID.Size == CBCHBCommon.ProductSize.Demonstration)
			this.Text += " (Demonstration)";

		//	check for updates on the web if enabled so desired
		if (oAppSettings.WebUpdates)
			CBCHBApplication.CheckForUpdates();
	}

	/// <summary>
	/// Runs after the window has closed; the current menu texts become the saved recent list, most
	/// recent first, with empty strings for unused slots.
	/// </summary>
	private void frmMain_Closed(object sender, System.EventArgs e)
	{
		// save all project settings
		oAppSettings.ScreenSize = new System.Drawing.Size(this.Size.Width, this.Size.Height);
		oAppSettings.ScreenLocation = new System.Drawing.Point(this.Location.X,this.Location.Y);
		oAppSettings.ScreenState = WindowState;
		oAppSettings.MostRecentlyUsed[0] = menuItemFileMRU1.Text;
		oAppSettings.MostRecentlyUsed[1] = menuItemFileMRU2.Text;
		oAppSettings.MostRecentlyUsed[2] = menuItemFileMRU3.Text;
		oAppSettings.MostRecentlyUsed[3] = menuItemFileMRU4.Text;

		// The settings object is handed back only if a close delegate was given; otherwise these
		// values are not passed on.
		if (_CloseApplication != null)
			_CloseApplication(oAppSettings);
	}

	/// <summary>
	/// All four recent-file handlers do the same thing: the clicked item's own trimmed text is the
	/// project path.
	/// </summary>
	private void menuItemFileMRU1_Click(object sender, System.EventArgs e)
	{
		MRUClicked(((MenuItem)sender).Text.Trim());
	}

	private void menuItemFileMRU2_Click(object sender, System.EventArgs e)
	{
		MRUClicked(((MenuItem)sender).Text.Trim());
	}

	private void menuItemFileMRU3_Click(object sender, System.EventArgs e)
	{
		MRUClicked(((MenuItem)sender).Text.Trim());
	}

	private void menuItemFileMRU4_Click(object sender, System.EventArgs e)
	{
		MRUClicked(((MenuItem)sender).Text.Trim());
	}

	/// <summary>
	/// The loop shows the open dialog again after every failure, duplicate or declined replacement;
	/// it ends only by return, on Cancel, after a project is opened or created, or for an open type
	/// not handled below.
	/// </summary>
	private void menuItemFileOpen_Click(object sender, System.EventArgs e)
	{
		FormOpenProject frmOpenProject = new FormOpenProject();
		frmOpenProject.ProjectFolder = oAppSettings.ProjectFolder;
		do
		{
			if (frmOpenProject.ShowDialog() == DialogResult.Cancel)
				return;
	  
            string strDataFile = frmOpenProject.DataFile;
            // The project file name is derived from the chosen data file, and that derived name is
            // what the duplicate check and the recent list use.
            string strProjectFile = CBCHBProject.CBCHBProject.CreateProjectFileName(strDataFile);
        
			// check to see if the project is open already
			bool fAlreadyOpen = false;
			foreach (Form frmChild in this.MdiChildren)
			{
				FormProject frmProject = frmChild as FormProject;

				// Case-insensitive comparison, so paths differing only in letter case count as the
				// same project.
				if (frmProject != null && string.Compare(frmProject.ProjectFileName,strProjectFile,true) == 0)
				{
					MessageBox.Show("A project using the same file is already open", "Cannot create project",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
					fAlreadyOpen = true;
					break;
				}
			}

			// When the project is already open, nothing below runs and the loop shows the dialog
			// again.
			if (!fAlreadyOpen)
			{
				switch (frmOpenProject.OpenType)
				{
					case FormOpenProject.OpenTypes.OpenCurrent:
						// check to make sure the project can be opened
						this.Cursor = Cursors.WaitCursor;
						try
						{
                            CBCHBProject.ICBCHBProject project = CBCHBProject.CBCHBProject.OpenProject(strProjectFile, null, oAppSettings);
							if (project != null)
							{
                                FormProject frmProject = new FormProject(project);
								if (frmProject != null)
								{
									frmProject.MdiParent = this; 
                                    frmProject.UserID = new CBCHBv4UserID();
									frmProject.ApplicationSettings = oAppSettings;
									frmProject.Show();
								}
							}
							else
							{
								MessageBox.Show("The project could not be opened.  Please make sure your project and data files are valid.","Project not opened", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								this.Cursor = Cursors.Default;
								// continue skips the cursor reset after the try block, which is
								// why the cursor is reset here first.
								continue;
							}
						}
						catch (Exception ex)
						{
							MessageBox.Show("The project could not be opened.  Please make sure your project and data files are valid.\n" + ex.Message,"Project not opened", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							this.Cursor = Cursors.Default;
							continue;
						}
						this.Cursor = Cursors.Default;
						UpdateMRU(strProjectFile);
						return;
					case FormOpenProject.OpenTypes.CreateNew:
					case FormOpenProject.OpenTypes.ImportNew:
						//see if the project file exists
						if (File.Exists(strProjectFile))
						{
							// Answering No returns to the open dialog; Yes goes on to the import
							// dialog.
							DialogResult dResult = MessageBox.Show("A project with this name already exists.  Would you like to replace it?","Project already exists", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
							if (dResult == DialogResult.No)
								continue;
						}

						// create the project
						FormImport frmImport = new FormImport();
						frmImport.DataFile = strDataFile;
			  
						if (frmImport.ShowDialog() == DialogResult.OK)
						{
							this.Cursor = Cursors.WaitCursor;
							try
							{
                                // The first import file is passed on its own and again inside the
                                // full list; an empty list fails inside the try and is reported as
                                // a creation failure.
                                CBCHBProject.ICBCHBProject project = CBCHBProject.CBCHBProject.CreateFromLegacyCho(frmImport.ImportFiles[0], frmImport.ImportFiles, frmImport.AddBakExtensions, null, null, oAppSettings);
								if (project != null)
								{
                                    FormProject frmProject = new FormProject(project);
									if (frmProject != null)
									{
										frmProject.MdiParent = this; 
                                        frmProject.UserID = new CBCHBv4UserID();
										frmProject.ApplicationSettings = oAppSettings;
										frmProject.Show();
									}
								}

								else
								{
									MessageBox.Show("The project could not be created.  Please make sure your data file or other import files are valid.","Project not created", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
									this.Cursor = Cursors.Default;
									continue;
								}
							}
							catch (Exception ex)
							{
								MessageBox.Show("The project could not be created.  Please make sure your data file or other import files are valid.\n" + ex.Message, "Project not created", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								this.Cursor = Cursors.Default;
								continue;
							}
							this.Cursor = Cursors.Default;
							UpdateMRU(strProjectFile);
							return;

						}
						// Reached when the import dialog is not confirmed with OK; the open dialog
						// is shown again.
						continue;
					default:
						return;
				}
			}
		}
		while (true);
	}

	private void menuItemFileExit_Click(object sender, System.EventArgs e)
	{
		this.Close();
	}

	private void menuItemEditPreferences_Click(object sender, System.EventArgs e)
	{
		// Every setting is copied into the dialog and copied back only on OK, so Cancel leaves
		// oAppSettings unchanged.
		FormPreferences frmPreferences = new FormPreferences();
		frmPreferences.ProjectFolder = oAppSettings.ProjectFolder;
		frmPreferences.DataEditorFont = oAppSettings.DataEditorFont;
		frmPreferences.HBU = oAppSettings.HBU;
		frmPreferences.CSV = oAppSettings.CSV;
		frmPreferences.STD = oAppSettings.STD;
		frmPreferences.LAY = oAppSettings.LAY;
		frmPreferences.ALP = oAppSettings.ALP;
		frmPreferences.BET = oAppSettings.BET;
		frmPreferences.COV = oAppSettings.COV;
		frmPreferences.SUM = oAppSettings.SUM;
		frmPreferences.PRC = oAppSettings.PRC;
		frmPreferences.LOG = oAppSettings.LOG;
		frmPreferences.RES = oAppSettings.RES;
		frmPreferences.MemScheme = oAppSettings.MemoryScheme;
		frmPreferences.DataFileSize = oAppSettings.DataFileSize;
        frmPreferences.CurBetasFileSize = oAppSettings.CurFileSize;
        frmPreferences.CumBetasFileSize = oAppSettings.CumFileSize;
		frmPreferences.WebUpdates = oAppSettings.WebUpdates;
		frmPreferences.GraphData = oAppSettings.GraphData;

		if (frmPreferences.ShowDialog() == DialogResult.OK)
		{
			oAppSettings.ProjectFolder = frmPreferences.ProjectFolder;
			oAppSettings.DataEditorFont = frmPreferences.DataEditorFont;
			oAppSettings.HBU = frmPreferences.HBU;
			oAppSettings.CSV = frmPreferences.CSV;
			oAppSettings.STD = frmPreferences.STD;
			oAppSettings.LAY = frmPreferences.LAY;
			oAppSettings.ALP = frmPreferences.ALP;
			oAppSettings.BET = frmPreferences.BET;
			oAppSettings.COV = frmPreferences.COV;
			oAppSettings.SUM = frmPreferences.SUM;
			oAppSettings.PRC = frmPreferences.PRC;
			oAppSettings.LOG = frmPreferences.LOG;
			oAppSettings.RES = frmPreferences.RES;
			oAppSettings.MemoryScheme = frmPreferences.MemScheme;
			oAppSettings.DataFileSize = frmPreferences.DataFileSize;
            oAppSettings.CurFileSize = frmPreferences.CurBetasFileSize;
			oAppSettings.CumFileSize = frmPreferences.CumBetasFileSize;
			oAppSettings.WebUpdates = frmPreferences.WebUpdates;
			oAppSettings.GraphData = frmPreferences.GraphData;

			// refresh the date editors
			foreach (Form frmChild in this.MdiChildren)
			{
				if (frmChild is FormFileEditor)
					((FormFileEditor)frmChild).DataFont = oAppSettings.DataEditorFont;
				else if (frmChild is FormTextReport)
					((FormTextReport)frmChild).DataFont = oAppSettings.DataEditorFont;
			}
		}
	}

	private void menuItemAnalysisBatchEstimation_Click(object sender, System.EventArgs e)
	{
		// The batch form receives the shared settings object itself, not separate values.
		FormBatchEstimation frmBatchEstimation = new FormBatchEstimation(oAppSettings);
		frmBatchEstimation.ShowDialog();
	}

	private void menuItemToolsConvert_Click(object sender, System.EventArgs e)
	{
		FormChoToChs frmChoToChs = new FormChoToChs();
		frmChoToChs.ProjectFolder = oAppSettings.ProjectFolder;
		frmChoToChs.ShowDialog();
	}

	private void menuItemWindowCascade_Click(object sender, System.EventArgs e)
	{
		this.LayoutMdi(MdiLayout.Cascade);
	}

	private void menuItemWindowTileHorizontally_Click(object sender, System.EventArgs e)
	{
		this.LayoutMdi(MdiLayout.TileHorizontal);
	}

	private void menuItemWindowTileVertically_Click(object sender, System.EventArgs e)
	{
		this.LayoutMdi(MdiLayout.TileVertical);
	}

	private void menuItemWindowArrangeIcons_Click(object sender, System.EventArgs e)
	{
		this.LayoutMdi(MdiLayout.ArrangeIcons);
	}

	private void menuItemWindowMinimizeAll_Click(object sender, System.EventArgs e)
	{
		// Sets each child's window state in turn; with no children the loop does nothing.
		for (int i = 0; i < this.MdiChildren.Length; i++)
		{
			Form frm = MdiChildren[i];
			frm.WindowState = FormWindowState.Minimized;
		}
	}

	private void menuItemWindowRestoreAll_Click(object sender, System.EventArgs e)
	{
		for (int i = 0; i < this.MdiChildren.Length; i++)
		{
			Form frm = MdiChildren[i];
			frm.WindowState = FormWindowState.Normal;
		}
	}

	private void menuItemWindowCloseAll_Click(object sender, System.EventArgs e)
	{
		// Each child's Close is called; a child whose closing is cancelled stays open while the
		// loop goes on to the rest.
		foreach (Form frm in this.MdiChildren)
		{
			frm.Close();
		}
	}

	private void menuItemHelpOnlineHelp_Click(object sender, System.EventArgs e)
	{
		CBCHBApplication.ShowHelpTopic("Introduction");
	}

	private void menuItemHelpProductManual_Click(object sender, System.EventArgs e)
	{
		CBCHBApplication.ShowManual();
	}

	private void menuItemHelpPrinoRix_Click(object sender, System.EventArgs e)
	{
		CBCHBApplication.ShowWebsite();
	}

	private void menuItemHelpRequestSupport_Click(object sender, System.EventArgs e)
	{
		CBCHBApplication.EmailSupport();
	}

	private void menuItemCheckNewVersion_Click(object sender, System.EventArgs e)
	{
		CBCHBApplication.ShowUpdates();
	}

	private void menuItemHelpAcadUse_Click(object sender, System.EventArgs e)
	{
		CBCHBApplication.ShowAcademicUseRestriction();
	}

	private void menuItemHelpAbout_Click(object sender, System.EventArgs e)
	{
		FormAbout frmAbout = new FormAbout();
		frmAbout.ShowDialog();
	}

	private void FormMain_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		// F1 is handled here only while no child is open; otherwise the key is left to the
		// children.
		if (e.KeyCode == Keys.F1 && (this.MdiChildren == null || this.MdiChildren.Length == 0))
		{
			CBCHBApplication.ShowHelpTopic("Introduction");
			e.Handled = true;
		}
	}
	#endregion
	#region Private Methods
	/// <summary>
	/// A project already open in a child is only brought to the front, and the recent list order
	/// stays as it is; otherwise it opens like the startup project, with failures removing the
	/// entry.
	/// </summary>
	private void MRUClicked(string strProject)
	{
		// see if it is already opened
		foreach (Form frmChild in this.MdiChildren)
		{
			FormProject frmProject = frmChild as FormProject;

			if (frmProject != null && string.Compare(frmProject.ProjectFileName,strProject,true) == 0)
			{
				frmProject.BringToFront();
				return;
			}
		}

		if (File.Exists(strProject))
		{
			try
			{
                FormProject frmProject = new FormProject(CBCHBProject.CBCHBProject.OpenProject(strProject, null, oAppSettings));

				frmProject.MdiParent = this;
                frmProject.UserID = new CBCHBv4UserID();
				frmProject.ApplicationSettings = oAppSettings;
				frmProject.Show();
				UpdateMRU(strProject);
			}
			catch
			{
				MessageBox.Show("The requested project could not be opened.  Please check the location and use File | Open to open the project.","Project could not open", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				RemoveMRU(strProject);
			}
		}
		else
		{
			MessageBox.Show("The requested project could not be found.  Please check the location and use File | Open to open the project.","Project not found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			RemoveMRU(strProject);
		}
	}

	/// <summary>
	/// Builds the new list with the given path first and the old entries after it, skipping empty
	/// slots and exact, case-sensitive matches of the path. With [A,B,C,D], opening C gives
	/// [C,A,B,D]; opening a new E gives [E,A,B,C,D], and since only the first four are read back, D
	/// drops off. The temp array has one slot more than the saved list so that the new path plus
	/// four old entries fit.
	/// </summary>
	private void UpdateMRU(string strProject)
	{
		// create a temp MRU list
		string[] strMRU = new string[oAppSettings.MostRecentlyUsed.Length + 1];
		int pos = 0;
		
		// add current file at front
		strMRU[pos++] = strProject;

		// add old mru's at end
		if (menuItemFileMRU1.Text.Length > 0 && menuItemFileMRU1.Text != strProject)
			strMRU[pos++] = menuItemFileMRU1.Text;
		if (menuItemFileMRU2.Text.Length > 0 && menuItemFileMRU2.Text != strProject)
			strMRU[pos++] = menuItemFileMRU2.Text;
		if (menuItemFileMRU3.Text.Length > 0 && menuItemFileMRU3.Text != strProject)
			strMRU[pos++] = menuItemFileMRU3.Text;
		if (menuItemFileMRU4.Text.Length > 0 && menuItemFileMRU4.Text != strProject)
			strMRU[pos++] = menuItemFileMRU4.Text;
		
		// update the menu
		menuItemFileMRU1.Text = strMRU[0] == null ? string.Empty : strMRU[0].Trim();
		menuItemFileMRU1.Visible = (menuItemFileMRU1.Text.Length > 0);
		menuItemFileMRU2.Text = strMRU[1] == null ? string.Empty : strMRU[1].Trim();
		menuItemFileMRU2.Visible = (menuItemFileMRU2.Text.Length > 0);
		menuItemFileMRU3.Text = strMRU[2] == null ? string.Empty : strMRU[2].Trim();
		menuItemFileMRU3.Visible = (menuItemFileMRU3.Text.Length > 0);
		menuItemFileMRU4.Text = strMRU[3] == null ? string.Empty : strMRU[3].Trim();
		menuItemFileMRU4.Visible = (menuItemFileMRU4.Text.Length > 0);
		menuItemFileSep98.Visible = (menuItemFileMRU1.Visible || menuItemFileMRU2.Visible || menuItemFileMRU3.Visible || menuItemFileMRU4.Visible);
		UpdateMergedMenus();
	}

	/// <summary>
	/// Same rebuild as UpdateMRU without adding a path, so later entries move up: removing B from
	/// [A,B,C,D] gives [A,C,D] and an empty, hidden fourth slot. A path not in the list leaves it
	/// unchanged.
	/// </summary>
	private void RemoveMRU(string strProject)
	{
		// create a temp MRU list
		string[] strMRU = new string[oAppSettings.MostRecentlyUsed.Length + 1];
		int pos = 0;
		
		// add old mru's
		if (menuItemFileMRU1.Text.Length > 0 && menuItemFileMRU1.Text != strProject)
			strMRU[pos++] = menuItemFileMRU1.Text;
		if (menuItemFileMRU2.Text.Length > 0 && menuItemFileMRU2.Text != strProject)
			strMRU[pos++] = menuItemFileMRU2.Text;
		if (menuItemFileMRU3.Text.Length > 0 && menuItemFileMRU3.Text != strProject)
			strMRU[pos++] = menuItemFileMRU3.Text;
		if (menuItemFileMRU4.Text.Length > 0 && menuItemFileMRU4.Text != strProject)
			strMRU[pos++] = menuItemFileMRU4.Text;

		// update the menu
		menuItemFileMRU1.Text = strMRU[0] == null ? string.Empty : strMRU[0].Trim();
		menuItemFileMRU1.Visible = (menuItemFileMRU1.Text.Length > 0);
		menuItemFileMRU2.Text = strMRU[1] == null ? string.Empty : strMRU[1].Trim();
		menuItemFileMRU2.Visible = (menuItemFileMRU2.Text.Length > 0);
		menuItemFileMRU3.Text = strMRU[2] == null ? string.Empty : strMRU[2].Trim();
		menuItemFileMRU3.Visible = (menuItemFileMRU3.Text.Length > 0);
		menuItemFileMRU4.Text = strMRU[3] == null ? string.Empty : strMRU[3].Trim();
		menuItemFileMRU4.Visible = (menuItemFileMRU4.Text.Length > 0);
		menuItemFileSep98.Visible = (menuItemFileMRU1.Visible || menuItemFileMRU2.Visible || menuItemFileMRU3.Visible || menuItemFileMRU4.Visible);
		UpdateMergedMenus();
	}
    #endregion

    #region Public Methods
    /// <summary>
    /// Returns the font from the current shared settings, so it reflects the last preferences
    /// accepted with OK.
    /// </summary>
    public System.Drawing.Font GetDataEditorFont()
    {
        return oAppSettings.DataEditorFont;
    }

    /// <summary>
    /// Mono copies this window's menu and a child window's into the menu bar it shows for that
    /// child once, and the copies do not follow later changes to either. Merging again brings them
    /// up to date.
    /// </summary>
    public void UpdateMergedMenus()
    {
        // Nonpublic instance members, needed for the reflective lookups below.
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        foreach (Form frmChild in this.MdiChildren)
        {
            // A child with no menu of its own has nothing to merge and is skipped.
            if (frmChild.Menu == null)
                continue;
            // The child's merged menu is rebuilt from scratch, with no items kept.
            MergeAgain(frmChild.MergedMenu, frmChild, 0);
            // A maximized child's menu bar is another copy, after the window's icon, that no public
            // member reaches.
            object oManager = typeof(Form).GetProperty("WindowManager", flags)?.GetValue(frmChild);
            System.Reflection.FieldInfo fiMaximized = oManager?.GetType().GetField("maximized_menu", flags);
            // One item is kept so the leading icon item stays in place when the maximized menu is
            // rebuilt.
            MergeAgain(fiMaximized?.GetValue(oManager) as MainMenu, frmChild, 1);
        }
    }

    /// <summary>
    /// Removes every item from index nKept onward, then merges this window's menu and then the
    /// child's into what remains, so both follow their current items and MergeOrder. For example,
    /// with nKept 1 and seven items, six are removed and index 0 stays.
    /// </summary>
    private void MergeAgain(MainMenu menuShown, Form frmChild, int nKept)
    {
        if (menuShown == null)
            return;
        while (menuShown.MenuItems.Count > nKept)
            menuShown.MenuItems.RemoveAt(nKept);
        menuShown.MergeMenu(this.Menu);
        menuShown.MergeMenu(frmChild.Menu);
    }
    #endregion
}
}
