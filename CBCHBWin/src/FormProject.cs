/*!	@headerfile FormProject.cs "Project Interface" 
 *	@date 7/26/2004
 *	@version 4.6.4.0

\if _DOC_CHOICEBASED_
 *	@var System.Windows.Forms.MenuItem FormProject::menuItemChangeAllCodings
 *	@brief Menu item for changing all attribute codings
 *	@var System.Windows.Forms.MenuItem FormProject::menuItemAllExcluded
 *	@brief Menu for choosing excluded coding for all attributes
 *	@var System.Windows.Forms.MenuItem FormProject::menuItemAllUserSpecified
 *	@brief Menu for choosing user-specified coding for all attributes
 *	@var System.Windows.Forms.MenuItem FormProject::menuItemAllLinear
 *	@brief Menu for choosing linear coding for all attributes
 *	@var System.Windows.Forms.MenuItem FormProject::menuItemAllPartWorth
 *	@brief Menu for choosing part-worth coding for all attributes
 *	@var System.Windows.Forms.ImageList FormProject::imageListChecklist
 *	@brief List of icons to display for levels of checklist warning
\endif
 */

namespace CBCHBWin
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using BRASATEC.Application;
	using BRASATEC.Data.CBC;
	using BRASATEC.Data.ConjointAttributes;
	using CBCHBCommon;
	using CBCHBProject;
	using IApplicationSettings = CBCHBCommon.IApplicationSettings;

	/// <summary>
	/// Summary description for FormProject.
	/// </summary>
	public class FormProject : Form, IInterfaceFeedback
	{
		#region Controls
		private System.Windows.Forms.TabControl tabcontrolProject;

		private System.Windows.Forms.MainMenu menuProject;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemFileSave;
		private System.Windows.Forms.MenuItem menuItemFileSaveAs;
		private System.Windows.Forms.MenuItem menuItemFileClose;
		private System.Windows.Forms.MenuItem menuItemAnalysis;
		private System.Windows.Forms.MenuItem menuItemAnalysisEstimate;

		private System.Windows.Forms.MenuItem menuItemEdit;

		private System.Windows.Forms.RichTextBox richTextBoxNotes;
		private System.Windows.Forms.TabPage tabPageAttributes;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderCoding;
		private System.Windows.Forms.ContextMenu contextMenuAttView;
		private System.Windows.Forms.TabPage tabPageData;
		private System.Windows.Forms.GroupBox groupBoxRespData;
		private System.Windows.Forms.TextBox textBoxDataFile;
		private System.Windows.Forms.Button btBrowseDataFile;
		private System.Windows.Forms.Label lblRespDataFile;
		private System.Windows.Forms.Button btOpenDataFile;
		private System.Windows.Forms.Button btDataStatistics;
		/// <summary>
		/// Its Tick handler rewrites the window title from the project file name. Because no
		/// Interval is set, it uses the Windows Forms default of 100 ms.
		/// </summary>
		private System.Windows.Forms.Timer timerUpdate;

		private CtrlListViewEx listViewAttributes;

		// menu items...
		private System.Windows.Forms.MenuItem menuItemAddAttribute;
		private System.Windows.Forms.MenuItem menuItemRemoveAttribute;
		private System.Windows.Forms.MenuItem menuItemChangeCodingMethod;
		private System.Windows.Forms.MenuItem menuItemCodingPartWorth;
		private System.Windows.Forms.MenuItem menuItemCodingLinear;
		private System.Windows.Forms.MenuItem menuItemCodingUserSpecified;
		private System.Windows.Forms.MenuItem menuItemCodingExcluded;
		private System.Windows.Forms.GroupBox groupBoxLevelInfo;
		private CtrlListViewEx listViewLevelInfo;
		private System.Windows.Forms.ColumnHeader columnHeaderLevelLabel;
		private System.Windows.Forms.ColumnHeader columnHeaderLevelValue;
		private System.Windows.Forms.ContextMenu contextMenuLevelView;
		private System.Windows.Forms.MenuItem menuItemAddLevel;
		private System.Windows.Forms.MenuItem menuItemRemoveLevel;
		private System.Windows.Forms.MenuItem menuItemEditLevelValue;
		private System.Windows.Forms.Label lblNoAttSelected;
		private System.Windows.Forms.Label lblUserSpecifiedAtt;
		private System.Windows.Forms.TabPage tabPageTaskList;
		private CtrlListViewEx listViewTaskList;
		private System.Windows.Forms.ColumnHeader columnHeaderTaskLabel;
		private System.Windows.Forms.ColumnHeader columnHeaderTaskType;
		private System.Windows.Forms.ContextMenu contextMenuTaskView;
		private System.Windows.Forms.MenuItem menuItemAddTask;
		private System.Windows.Forms.MenuItem menuItemRemoveTask;
		private System.Windows.Forms.MenuItem menuItemTaskType;
		private System.Windows.Forms.MenuItem menuItemTaskTypeFixed;
		private System.Windows.Forms.MenuItem menuItemTaskTypeRandom;
		private System.Windows.Forms.TabPage tabPageEstimationSettings;
		private CtrlEstimationSettings ctrlEstimationSettings;
		private System.Windows.Forms.TabPage tabPageAdvEstimationSettings;
		/// <summary>
		/// Designer settings attach this extender to textBoxDataFile with the extensions ".cho;
		/// .chs" and a red error colour. Its IsValid result decides which data-file buttons and
		/// menu items are enabled.
		/// </summary>
		private FileNameTextBoxExtender fileNameTextBoxExtender;
		private System.Windows.Forms.Label lblTaskListInfo;
		private System.Windows.Forms.GroupBox groupBoxNotes;
		private System.Windows.Forms.GroupBox groupBoxEstimation;
		private System.Windows.Forms.Button btEstimate;
		private System.Windows.Forms.Label lblEstimationSummary;
		/// <summary>
		/// Shows one row per problem that the project's error query reports. timerQueryError_Tick
		/// rebuilds it, and each row's icon is taken from imageListChecklist.
		/// </summary>
		private System.Windows.Forms.ListView listViewCheckList;
		private System.Windows.Forms.ImageList imageListChecklist;
		/// <summary>
		/// Runs every 2500 ms. Its handler does work only when bEventOccurred is set, so the error
		/// query runs at most once per interval after a change.
		/// </summary>
		private System.Windows.Forms.Timer timerQueryError;
		private System.Windows.Forms.TabPage tabPageHome;
		private Controls.AdvancedSettingsView ctrlAdvEstimationSettings;
		private System.Windows.Forms.Panel panelAtts;
		private System.Windows.Forms.Splitter splitterAtts;
		private System.Windows.Forms.Label lblAttInfo;
		private System.Windows.Forms.MenuItem menuItemEditViewDataFile;
		private System.Windows.Forms.GroupBox groupBoxInteractions;
		private System.Windows.Forms.ListView listViewInteractions;
		private System.Windows.Forms.MenuItem menuItemEditAttLabel;
		private System.Windows.Forms.MenuItem menuItemEditLevelLabel;
		private System.Windows.Forms.ContextMenu contextMenuAttInteractions;
		private System.Windows.Forms.MenuItem menuItemAddInteraction;
		private System.Windows.Forms.MenuItem menuItemRemoveInteraction;
		private System.Windows.Forms.MenuItem menuItemEditInteraction;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemToolsTieDraws;
		private System.Windows.Forms.MenuItem menuItemToolsCreateValFile;

		/// <summary>
		/// Shared with long operations such as estimation, VAL export and the data summary. These
		/// receive it as a progress and message sink, and SetMessage/RestoreDefaultMessage bracket
		/// the slow UI work.
		/// </summary>
		private StatusStripEx statusProject;
		private System.Windows.Forms.Button btBuildTaskFilter;
		private System.Windows.Forms.MenuItem menuItemBuildTaskList;
		private System.Windows.Forms.MenuItem menuItemBuildAttributeTable;
		private System.Windows.Forms.MenuItem menuItemChangeAllCodings;
		private System.Windows.Forms.MenuItem menuItemAllPartWorth;
		private System.Windows.Forms.MenuItem menuItemAllLinear;
		private System.Windows.Forms.MenuItem menuItemAllUserSpecified;
		private System.Windows.Forms.MenuItem menuItemAllExcluded;
		private System.Windows.Forms.ColumnHeader columnHeaderCheckList;
		#endregion

		#region Local Data
		/// <summary>Project file name property</summary>
		public string ProjectFileName 
		{
			get 
			{
				// With no project attached there is no file name, so callers such as the save
				// prompts format a null here.
				if (IProject == null) return null;
				return IProject.GetProjectFileName();
			}
		}

		/// <summary>
		/// Every tab edits this one project object. It is null only when the parameterless
		/// constructor was used.
		/// </summary>
		private ICBCHBProject IProject = null;
		/// <summary>
		/// Mirrors whether the project has unsaved edits. Edit handlers OR in the bool each project
		/// setter returns, so an edit can set it but never clear it. Only Save and Save As replace
		/// it outright, and Load restores its pre-load value.
		/// </summary>
		private bool bIsDirty;
		/// <summary>
		/// Starts true so the first timerQueryError tick fills the checklist. Every change sets it
		/// again, and timerQueryError_Tick clears it once the checklist has been rebuilt.
		/// </summary>
		private bool bEventOccurred = true;
		/// <summary>
		/// Holds the level Value column's width while that column is hidden at width 0, so it can
		/// be restored when a Linear attribute is shown.
		/// </summary>
		private int iCachedLevelValueColumnWidth;
		/// <summary>
		/// Set through the write-only UserID property. It is handed to UserIDLicense when
		/// estimation runs.
		/// </summary>
		private IUserID IUserID = null;
		/// <summary>
		/// Set through the write-only ApplicationSettings property and passed unchanged to
		/// EstimateProject.
		/// </summary>
		private IApplicationSettings IAppSettings = null;

		/// <summary>Interface property</summary>
		public IUserID UserID
		{ set { IUserID = value; } }
		/// <summary>Interface property</summary>
		public IApplicationSettings ApplicationSettings
		{ set { IAppSettings = value; } }
		#endregion

		#region Construction and Destruction
		/// <summary>Default Constructor</summary>
		public FormProject()
		{
			// Required designer variable.
			InitializeComponent();
			// Without a project, ProjectFileName returns null and timerQueryError_Tick skips the
			// error query. Most other handlers dereference IProject directly.
			IProject = null;
			statusProject.SetDefaultMessage("Ready");
		}

		/// <summary>Constructor with interface in</summary>
		/// <param name="IProj">Project interface</param>
		public FormProject(
			ICBCHBProject IProj
			) : base()
		{
			// Required designer variable.
			InitializeComponent();
			IProject = IProj;
			// The title star and the close prompt start from the project's own dirty state, so a
			// project that is already modified when passed in is flagged from the start.
			bIsDirty = IProject.GetDirtyStatus();
			statusProject.SetDefaultMessage("Ready");
		}

		/// <summary>Clean up any resources being used.</summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			// Releases the timers, image list, main menu and extender that InitializeComponent
			// registered in this container.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds the six tabs, the three context menus and the main menu, and wires every event
		/// handler. btEstimate starts disabled, and the add/remove items for attributes, levels and
		/// tasks plus the View/Edit and build-task buttons start hidden. The first timerQueryError
		/// tick decides whether estimation becomes available.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProject));
			this.tabcontrolProject = new System.Windows.Forms.TabControl();
			this.tabPageHome = new System.Windows.Forms.TabPage();
			this.groupBoxEstimation = new System.Windows.Forms.GroupBox();
			this.lblEstimationSummary = new System.Windows.Forms.Label();
			this.listViewCheckList = new System.Windows.Forms.ListView();
			this.columnHeaderCheckList = new System.Windows.Forms.ColumnHeader();
			this.imageListChecklist = new System.Windows.Forms.ImageList(this.components);
			this.btEstimate = new System.Windows.Forms.Button();
			this.groupBoxNotes = new System.Windows.Forms.GroupBox();
			this.richTextBoxNotes = new System.Windows.Forms.RichTextBox();
			this.tabPageData = new System.Windows.Forms.TabPage();
			this.groupBoxRespData = new System.Windows.Forms.GroupBox();
			this.lblRespDataFile = new System.Windows.Forms.Label();
			this.btBrowseDataFile = new System.Windows.Forms.Button();
			this.textBoxDataFile = new System.Windows.Forms.TextBox();
			this.btOpenDataFile = new System.Windows.Forms.Button();
			this.btDataStatistics = new System.Windows.Forms.Button();
			this.tabPageAttributes = new System.Windows.Forms.TabPage();
			this.groupBoxInteractions = new System.Windows.Forms.GroupBox();
			this.listViewInteractions = new System.Windows.Forms.ListView();
			this.contextMenuAttInteractions = new System.Windows.Forms.ContextMenu();
			this.menuItemAddInteraction = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveInteraction = new System.Windows.Forms.MenuItem();
			this.menuItemEditInteraction = new System.Windows.Forms.MenuItem();
			this.lblAttInfo = new System.Windows.Forms.Label();
			this.panelAtts = new System.Windows.Forms.Panel();
			this.groupBoxLevelInfo = new System.Windows.Forms.GroupBox();
			this.listViewLevelInfo = new CBCHBWin.CBCHBCommon.CtrlListViewEx();
			this.columnHeaderLevelLabel = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLevelValue = new System.Windows.Forms.ColumnHeader();
			this.contextMenuLevelView = new System.Windows.Forms.ContextMenu();
			this.menuItemAddLevel = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveLevel = new System.Windows.Forms.MenuItem();
			this.menuItemEditLevelLabel = new System.Windows.Forms.MenuItem();
			this.menuItemEditLevelValue = new System.Windows.Forms.MenuItem();
			this.lblNoAttSelected = new System.Windows.Forms.Label();
			this.lblUserSpecifiedAtt = new System.Windows.Forms.Label();
			this.splitterAtts = new System.Windows.Forms.Splitter();
			this.listViewAttributes = new CBCHBWin.CBCHBCommon.CtrlListViewEx();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderCoding = new System.Windows.Forms.ColumnHeader();
			this.contextMenuAttView = new System.Windows.Forms.ContextMenu();
			this.menuItemAddAttribute = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveAttribute = new System.Windows.Forms.MenuItem();
			this.menuItemEditAttLabel = new System.Windows.Forms.MenuItem();
			this.menuItemChangeCodingMethod = new System.Windows.Forms.MenuItem();
			this.menuItemCodingPartWorth = new System.Windows.Forms.MenuItem();
			this.menuItemCodingLinear = new System.Windows.Forms.MenuItem();
			this.menuItemCodingUserSpecified = new System.Windows.Forms.MenuItem();
			this.menuItemCodingExcluded = new System.Windows.Forms.MenuItem();
			this.menuItemChangeAllCodings = new System.Windows.Forms.MenuItem();
			this.menuItemAllPartWorth = new System.Windows.Forms.MenuItem();
			this.menuItemAllLinear = new System.Windows.Forms.MenuItem();
			this.menuItemAllUserSpecified = new System.Windows.Forms.MenuItem();
			this.menuItemAllExcluded = new System.Windows.Forms.MenuItem();
			this.menuItemBuildAttributeTable = new System.Windows.Forms.MenuItem();
			this.tabPageTaskList = new System.Windows.Forms.TabPage();
			this.lblTaskListInfo = new System.Windows.Forms.Label();
			this.listViewTaskList = new CBCHBWin.CBCHBCommon.CtrlListViewEx();
			this.columnHeaderTaskLabel = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTaskType = new System.Windows.Forms.ColumnHeader();
			this.contextMenuTaskView = new System.Windows.Forms.ContextMenu();
			this.menuItemAddTask = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveTask = new System.Windows.Forms.MenuItem();
			this.menuItemTaskType = new System.Windows.Forms.MenuItem();
			this.menuItemTaskTypeRandom = new System.Windows.Forms.MenuItem();
			this.menuItemTaskTypeFixed = new System.Windows.Forms.MenuItem();
			this.menuItemBuildTaskList = new System.Windows.Forms.MenuItem();
			this.btBuildTaskFilter = new System.Windows.Forms.Button();
			this.tabPageEstimationSettings = new System.Windows.Forms.TabPage();
			this.ctrlEstimationSettings = new CBCHBWin.CtrlEstimationSettings();
			this.tabPageAdvEstimationSettings = new System.Windows.Forms.TabPage();
			this.ctrlAdvEstimationSettings = new CBCHBWin.Controls.AdvancedSettingsView();
			this.menuProject = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemFileSave = new System.Windows.Forms.MenuItem();
			this.menuItemFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItemFileClose = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemEditViewDataFile = new System.Windows.Forms.MenuItem();
			this.menuItemAnalysis = new System.Windows.Forms.MenuItem();
			this.menuItemAnalysisEstimate = new System.Windows.Forms.MenuItem();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemToolsTieDraws = new System.Windows.Forms.MenuItem();
			this.menuItemToolsCreateValFile = new System.Windows.Forms.MenuItem();
			this.timerUpdate = new System.Windows.Forms.Timer(this.components);
			this.fileNameTextBoxExtender = new CBCHBWin.CBCHBCommon.FileNameTextBoxExtender(this.components);
			this.timerQueryError = new System.Windows.Forms.Timer(this.components);
			this.statusProject = new CBCHBWin.CBCHBCommon.StatusStripEx();
			this.tabcontrolProject.SuspendLayout();
			this.tabPageHome.SuspendLayout();
			this.groupBoxEstimation.SuspendLayout();
			this.groupBoxNotes.SuspendLayout();
			this.tabPageData.SuspendLayout();
			this.groupBoxRespData.SuspendLayout();
			this.tabPageAttributes.SuspendLayout();
			this.groupBoxInteractions.SuspendLayout();
			this.panelAtts.SuspendLayout();
			this.groupBoxLevelInfo.SuspendLayout();
			this.tabPageTaskList.SuspendLayout();
			this.tabPageEstimationSettings.SuspendLayout();
			this.tabPageAdvEstimationSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabcontrolProject
			// 
			this.tabcontrolProject.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) | AnchorStyles.Right)));
			this.tabcontrolProject.Controls.Add(this.tabPageHome);
			this.tabcontrolProject.Controls.Add(this.tabPageData);
			this.tabcontrolProject.Controls.Add(this.tabPageAttributes);
			this.tabcontrolProject.Controls.Add(this.tabPageTaskList);
			this.tabcontrolProject.Controls.Add(this.tabPageEstimationSettings);
			this.tabcontrolProject.Controls.Add(this.tabPageAdvEstimationSettings);
			this.tabcontrolProject.Location = new System.Drawing.Point(0, 0);
			this.tabcontrolProject.Name = "tabcontrolProject";
			this.tabcontrolProject.SelectedIndex = 0;
			this.tabcontrolProject.ShowToolTips = true;
			this.tabcontrolProject.Size = new System.Drawing.Size(748, 475);
			this.tabcontrolProject.TabIndex = 0;
			// 
			// tabPageHome
			// 
			this.tabPageHome.Controls.Add(this.groupBoxEstimation);
			this.tabPageHome.Controls.Add(this.groupBoxNotes);
			this.tabPageHome.Location = new System.Drawing.Point(4, 22);
			this.tabPageHome.Name = "tabPageHome";
			this.tabPageHome.Size = new System.Drawing.Size(740, 449);
			this.tabPageHome.TabIndex = 0;
			this.tabPageHome.Text = "Home";
			// 
			// groupBoxEstimation
			// 
			this.groupBoxEstimation.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.groupBoxEstimation.Controls.Add(this.lblEstimationSummary);
			this.groupBoxEstimation.Controls.Add(this.listViewCheckList);
			this.groupBoxEstimation.Controls.Add(this.btEstimate);
			this.groupBoxEstimation.Location = new System.Drawing.Point(4, 0);
			this.groupBoxEstimation.Name = "groupBoxEstimation";
			this.groupBoxEstimation.Size = new System.Drawing.Size(732, 184);
			this.groupBoxEstimation.TabIndex = 2;
			this.groupBoxEstimation.TabStop = false;
			this.groupBoxEstimation.Text = "Estimation";
			// 
			// lblEstimationSummary
			// 
			this.lblEstimationSummary.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.lblEstimationSummary.Location = new System.Drawing.Point(8, 20);
			this.lblEstimationSummary.Name = "lblEstimationSummary";
			this.lblEstimationSummary.Size = new System.Drawing.Size(524, 32);
			this.lblEstimationSummary.TabIndex = 4;
			this.lblEstimationSummary.Text = "The project is periodically checked for errors.  Any problems are displayed below" +
				".  If no problems are found, you may begin estimation.";
			// 
			// listViewCheckList
			// 
			this.listViewCheckList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.listViewCheckList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								 this.columnHeaderCheckList});
			this.listViewCheckList.FullRowSelect = true;
			this.listViewCheckList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewCheckList.Location = new System.Drawing.Point(8, 52);
			this.listViewCheckList.MultiSelect = false;
			this.listViewCheckList.Name = "listViewCheckList";
			this.listViewCheckList.Size = new System.Drawing.Size(716, 124);
			this.listViewCheckList.SmallImageList = this.imageListChecklist;
			this.listViewCheckList.TabIndex = 3;
			this.listViewCheckList.UseCompatibleStateImageBehavior = false;
			this.listViewCheckList.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderCheckList
			// 
			this.columnHeaderCheckList.Text = "Warning/Error";
			this.columnHeaderCheckList.Width = 680;
			// 
			// imageListChecklist
			// 
			this.imageListChecklist.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListChecklist.ImageStream")));
			this.imageListChecklist.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListChecklist.Images.SetKeyName(0, "");
			this.imageListChecklist.Images.SetKeyName(1, "");
			this.imageListChecklist.Images.SetKeyName(2, "");
			// 
			// btEstimate
			// 
			this.btEstimate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.btEstimate.Enabled = false;
			this.btEstimate.Location = new System.Drawing.Point(548, 20);
			this.btEstimate.Name = "btEstimate";
			this.btEstimate.Size = new System.Drawing.Size(176, 23);
			this.btEstimate.TabIndex = 2;
			this.btEstimate.Text = "Estimate Parameters Now...";
			this.btEstimate.Click += new System.EventHandler(this.btEstimate_Click);
			// 
			// groupBoxNotes
			// 
			this.groupBoxNotes.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.groupBoxNotes.Controls.Add(this.richTextBoxNotes);
			this.groupBoxNotes.Location = new System.Drawing.Point(4, 188);
			this.groupBoxNotes.Name = "groupBoxNotes";
			this.groupBoxNotes.Size = new System.Drawing.Size(732, 260);
			this.groupBoxNotes.TabIndex = 1;
			this.groupBoxNotes.TabStop = false;
			this.groupBoxNotes.Text = "Project Notes";
			// 
			// richTextBoxNotes
			// 
			this.richTextBoxNotes.AcceptsTab = true;
			this.richTextBoxNotes.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.richTextBoxNotes.Location = new System.Drawing.Point(8, 16);
			this.richTextBoxNotes.Name = "richTextBoxNotes";
			this.richTextBoxNotes.Size = new System.Drawing.Size(716, 236);
			this.richTextBoxNotes.TabIndex = 0;
			this.richTextBoxNotes.Text = "";
			this.richTextBoxNotes.TextChanged += new System.EventHandler(this.richTextBoxNotes_TextChanged);
			// 
			// tabPageData
			// 
			this.tabPageData.Controls.Add(this.groupBoxRespData);
			this.tabPageData.Location = new System.Drawing.Point(4, 22);
			this.tabPageData.Name = "tabPageData";
			this.tabPageData.Size = new System.Drawing.Size(740, 449);
			this.tabPageData.TabIndex = 2;
			this.tabPageData.Text = "Choice Data File";
			// 
			// groupBoxRespData
			// 
			this.groupBoxRespData.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.groupBoxRespData.Controls.Add(this.lblRespDataFile);
			this.groupBoxRespData.Controls.Add(this.btBrowseDataFile);
			this.groupBoxRespData.Controls.Add(this.textBoxDataFile);
			this.groupBoxRespData.Controls.Add(this.btOpenDataFile);
			this.groupBoxRespData.Controls.Add(this.btDataStatistics);
			this.groupBoxRespData.Location = new System.Drawing.Point(4, 0);
			this.groupBoxRespData.Name = "groupBoxRespData";
			this.groupBoxRespData.Size = new System.Drawing.Size(732, 448);
			this.groupBoxRespData.TabIndex = 0;
			this.groupBoxRespData.TabStop = false;
			this.groupBoxRespData.Text = "Respondent Data File (*.cho, *.chs)";
			// 
			// lblRespDataFile
			// 
			this.lblRespDataFile.Location = new System.Drawing.Point(8, 16);
			this.lblRespDataFile.Name = "lblRespDataFile";
			this.lblRespDataFile.Size = new System.Drawing.Size(432, 32);
			this.lblRespDataFile.TabIndex = 0;
			this.lblRespDataFile.Text = "The respondent data file can be any file in the CHO or CHS formats.  See the docum" +
				"entation for more information about these formats.";
			// 
			// btBrowseDataFile
			// 
			this.btBrowseDataFile.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.btBrowseDataFile.Location = new System.Drawing.Point(644, 48);
			this.btBrowseDataFile.Name = "btBrowseDataFile";
			this.btBrowseDataFile.Size = new System.Drawing.Size(80, 20);
			this.btBrowseDataFile.TabIndex = 2;
			this.btBrowseDataFile.Text = "Browse...";
			this.btBrowseDataFile.Click += new System.EventHandler(this.btBrowseDataFile_Click);
			// 
			// textBoxDataFile
			// 
			this.textBoxDataFile.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
			this.fileNameTextBoxExtender.SetEnabled(this.textBoxDataFile, true);
			this.fileNameTextBoxExtender.SetErrorColor(this.textBoxDataFile, System.Drawing.Color.Red);
			this.fileNameTextBoxExtender.SetExtensions(this.textBoxDataFile, ".cho; .chs");
			this.textBoxDataFile.Location = new System.Drawing.Point(8, 48);
			this.textBoxDataFile.Name = "textBoxDataFile";
			this.textBoxDataFile.Size = new System.Drawing.Size(628, 20);
			this.textBoxDataFile.TabIndex = 1;
			this.textBoxDataFile.TextChanged += new System.EventHandler(this.textBoxDataFile_TextChanged);
			// 
			// btOpenDataFile
			// 
			this.btOpenDataFile.Location = new System.Drawing.Point(200, 76);
			this.btOpenDataFile.Name = "btOpenDataFile";
			this.btOpenDataFile.Size = new System.Drawing.Size(176, 23);
			this.btOpenDataFile.TabIndex = 4;
			this.btOpenDataFile.Text = "View/Edit Data File...";
			this.btOpenDataFile.Visible = false;
			this.btOpenDataFile.Click += new System.EventHandler(this.btOpenDataFile_Click);
			// 
			// btDataStatistics
			// 
			this.btDataStatistics.Location = new System.Drawing.Point(16, 76);
			this.btDataStatistics.Name = "btDataStatistics";
			this.btDataStatistics.Size = new System.Drawing.Size(176, 23);
			this.btDataStatistics.TabIndex = 3;
			this.btDataStatistics.Text = "View Data File Summary...";
			this.btDataStatistics.Click += new System.EventHandler(this.btDataStatistics_Click);
			// 
			// tabPageAttributes
			// 
			this.tabPageAttributes.Controls.Add(this.groupBoxInteractions);
			this.tabPageAttributes.Controls.Add(this.lblAttInfo);
			this.tabPageAttributes.Controls.Add(this.panelAtts);
			this.tabPageAttributes.Location = new System.Drawing.Point(4, 22);
			this.tabPageAttributes.Name = "tabPageAttributes";
			this.tabPageAttributes.Size = new System.Drawing.Size(740, 449);
			this.tabPageAttributes.TabIndex = 1;
			this.tabPageAttributes.Text = "Attribute Information";
			// 
			// groupBoxInteractions
			// 
			this.groupBoxInteractions.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.groupBoxInteractions.Controls.Add(this.listViewInteractions);
			this.groupBoxInteractions.Location = new System.Drawing.Point(4, 348);
			this.groupBoxInteractions.Name = "groupBoxInteractions";
			this.groupBoxInteractions.Size = new System.Drawing.Size(732, 100);
			this.groupBoxInteractions.TabIndex = 7;
			this.groupBoxInteractions.TabStop = false;
			this.groupBoxInteractions.Text = "Attribute Interactions (Right-click to add or remove interactions)";
			// 
			// listViewInteractions
			// 
			this.listViewInteractions.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.listViewInteractions.ContextMenu = this.contextMenuAttInteractions;
			this.listViewInteractions.FullRowSelect = true;
			this.listViewInteractions.LabelWrap = false;
			this.listViewInteractions.Location = new System.Drawing.Point(8, 16);
			this.listViewInteractions.MultiSelect = false;
			this.listViewInteractions.Name = "listViewInteractions";
			this.listViewInteractions.Size = new System.Drawing.Size(716, 76);
			this.listViewInteractions.TabIndex = 0;
			this.listViewInteractions.UseCompatibleStateImageBehavior = false;
			this.listViewInteractions.View = System.Windows.Forms.View.List;
			this.listViewInteractions.DoubleClick += new System.EventHandler(this.listViewInteractions_DoubleClick);
			this.listViewInteractions.SelectedIndexChanged += new System.EventHandler(this.listViewInteractions_SelectedIndexChanged);
			// 
			// contextMenuAttInteractions
			// 
			this.contextMenuAttInteractions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										this.menuItemAddInteraction,
																										this.menuItemRemoveInteraction,
																										this.menuItemEditInteraction});
			// 
			// menuItemAddInteraction
			// 
			this.menuItemAddInteraction.Index = 0;
			this.menuItemAddInteraction.Text = "Add Interaction...";
			this.menuItemAddInteraction.Click += new System.EventHandler(this.menuItemAddInteraction_Click);
			// 
			// menuItemRemoveInteraction
			// 
			this.menuItemRemoveInteraction.Index = 1;
			this.menuItemRemoveInteraction.Text = "Remove Interaction";
			this.menuItemRemoveInteraction.Click += new System.EventHandler(this.menuItemRemoveInteraction_Click);
			// 
			// menuItemEditInteraction
			// 
			this.menuItemEditInteraction.Index = 2;
			this.menuItemEditInteraction.Text = "Edit Interaction...";
			this.menuItemEditInteraction.Click += new System.EventHandler(this.menuItemEditInteraction_Click);
			// 
			// lblAttInfo
			// 
			this.lblAttInfo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
			this.lblAttInfo.Location = new System.Drawing.Point(4, 4);
			this.lblAttInfo.Name = "lblAttInfo";
			this.lblAttInfo.Size = new System.Drawing.Size(728, 28);
			this.lblAttInfo.TabIndex = 6;
			this.lblAttInfo.Text = "A list of attributes appears below.  When an attribute is selected, level informat" +
				"ion for that attribute is displayed to the right.  Right-click an attribute or l" +
				"evel for options.";
			// 
			// panelAtts
			// 
			this.panelAtts.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.panelAtts.Controls.Add(this.groupBoxLevelInfo);
			this.panelAtts.Controls.Add(this.splitterAtts);
			this.panelAtts.Controls.Add(this.listViewAttributes);
			this.panelAtts.Location = new System.Drawing.Point(4, 36);
			this.panelAtts.Name = "panelAtts";
			this.panelAtts.Size = new System.Drawing.Size(732, 308);
			this.panelAtts.TabIndex = 5;
			// 
			// groupBoxLevelInfo
			// 
			this.groupBoxLevelInfo.Controls.Add(this.listViewLevelInfo);
			this.groupBoxLevelInfo.Controls.Add(this.lblNoAttSelected);
			this.groupBoxLevelInfo.Controls.Add(this.lblUserSpecifiedAtt);
			this.groupBoxLevelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxLevelInfo.Location = new System.Drawing.Point(296, 0);
			this.groupBoxLevelInfo.Name = "groupBoxLevelInfo";
			this.groupBoxLevelInfo.Size = new System.Drawing.Size(436, 308);
			this.groupBoxLevelInfo.TabIndex = 2;
			this.groupBoxLevelInfo.TabStop = false;
			this.groupBoxLevelInfo.Text = "Level Information";
			// 
			// listViewLevelInfo
			// 
			this.listViewLevelInfo.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.listViewLevelInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								 this.columnHeaderLevelLabel,
																								 this.columnHeaderLevelValue});
			this.listViewLevelInfo.ContextMenu = this.contextMenuLevelView;
			this.listViewLevelInfo.FullRowSelect = true;
			this.listViewLevelInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewLevelInfo.HideSelection = false;
			this.listViewLevelInfo.LabelEdit = true;
			this.listViewLevelInfo.LabelWrap = false;
			this.listViewLevelInfo.Location = new System.Drawing.Point(8, 16);
			this.listViewLevelInfo.MultiSelect = false;
			this.listViewLevelInfo.Name = "listViewLevelInfo";
			this.listViewLevelInfo.Size = new System.Drawing.Size(419, 283);
			this.listViewLevelInfo.TabIndex = 0;
			this.listViewLevelInfo.UseCompatibleStateImageBehavior = false;
			this.listViewLevelInfo.View = System.Windows.Forms.View.Details;
			this.listViewLevelInfo.SelectedIndexChanged += new System.EventHandler(this.listViewLevelInfo_SelectedIndexChanged);
			this.listViewLevelInfo.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewLevelInfo_AfterLabelEdit);
			// 
			// columnHeaderLevelLabel
			// 
			this.columnHeaderLevelLabel.Text = "Label";
			this.columnHeaderLevelLabel.Width = 300;
			// 
			// columnHeaderLevelValue
			// 
			this.columnHeaderLevelValue.Text = "Value";
			this.columnHeaderLevelValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderLevelValue.Width = 100;
			// 
			// contextMenuLevelView
			// 
			this.contextMenuLevelView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.menuItemAddLevel,
																								  this.menuItemRemoveLevel,
																								  this.menuItemEditLevelLabel,
																								  this.menuItemEditLevelValue});
			// 
			// menuItemAddLevel
			// 
			this.menuItemAddLevel.Index = 0;
			this.menuItemAddLevel.Text = "Add New Level";
			this.menuItemAddLevel.Visible = false;
			this.menuItemAddLevel.Click += new System.EventHandler(this.menuItemAddLevel_Click);
			// 
			// menuItemRemoveLevel
			// 
			this.menuItemRemoveLevel.Index = 1;
			this.menuItemRemoveLevel.Text = "Remove Level";
			this.menuItemRemoveLevel.Visible = false;
			this.menuItemRemoveLevel.Click += new System.EventHandler(this.menuItemRemoveLevel_Click);
			// 
			// menuItemEditLevelLabel
			// 
			this.menuItemEditLevelLabel.Index = 2;
			this.menuItemEditLevelLabel.Text = "Edit Level Label";
			this.menuItemEditLevelLabel.Click += new System.EventHandler(this.menuItemEditLevelLabel_Click);
			// 
			// menuItemEditLevelValue
			// 
			this.menuItemEditLevelValue.Index = 3;
			this.menuItemEditLevelValue.Text = "Edit Level Value...";
			this.menuItemEditLevelValue.Click += new System.EventHandler(this.menuItemEditLevelValue_Click);
			// 
			// lblNoAttSelected
			// 
			this.lblNoAttSelected.Location = new System.Drawing.Point(8, 16);
			this.lblNoAttSelected.Name = "lblNoAttSelected";
			this.lblNoAttSelected.Size = new System.Drawing.Size(360, 32);
			this.lblNoAttSelected.TabIndex = 1;
			this.lblNoAttSelected.Text = "There is no attribute selected.";
			// 
			// lblUserSpecifiedAtt
			// 
			this.lblUserSpecifiedAtt.Location = new System.Drawing.Point(8, 16);
			this.lblUserSpecifiedAtt.Name = "lblUserSpecifiedAtt";
			this.lblUserSpecifiedAtt.Size = new System.Drawing.Size(376, 124);
			this.lblUserSpecifiedAtt.TabIndex = 2;
			this.lblUserSpecifiedAtt.Text = "Level values will be taken directly from what is coded in the data file.  A singl" +
				"e coefficient will be estimated based on zero-centered values in the data file.";
			// 
			// splitterAtts
			// 
			this.splitterAtts.Location = new System.Drawing.Point(292, 0);
			this.splitterAtts.Name = "splitterAtts";
			this.splitterAtts.Size = new System.Drawing.Size(4, 308);
			this.splitterAtts.TabIndex = 1;
			this.splitterAtts.TabStop = false;
			// 
			// listViewAttributes
			// 
			this.listViewAttributes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								  this.columnHeaderName,
																								  this.columnHeaderCoding});
			this.listViewAttributes.ContextMenu = this.contextMenuAttView;
			this.listViewAttributes.Dock = System.Windows.Forms.DockStyle.Left;
			this.listViewAttributes.FullRowSelect = true;
			this.listViewAttributes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewAttributes.HideSelection = false;
			this.listViewAttributes.LabelEdit = true;
			this.listViewAttributes.LabelWrap = false;
			this.listViewAttributes.Location = new System.Drawing.Point(0, 0);
			this.listViewAttributes.MultiSelect = false;
			this.listViewAttributes.Name = "listViewAttributes";
			this.listViewAttributes.Size = new System.Drawing.Size(292, 308);
			this.listViewAttributes.TabIndex = 0;
			this.listViewAttributes.UseCompatibleStateImageBehavior = false;
			this.listViewAttributes.View = System.Windows.Forms.View.Details;
			this.listViewAttributes.SelectedIndexChanged += new System.EventHandler(this.listViewAttributes_SelectedIndexChanged);
			this.listViewAttributes.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewAttributes_AfterLabelEdit);
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 187;
			// 
			// columnHeaderCoding
			// 
			this.columnHeaderCoding.Text = "Coding";
			this.columnHeaderCoding.Width = 85;
			// 
			// contextMenuAttView
			// 
			this.contextMenuAttView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.menuItemAddAttribute,
																								this.menuItemRemoveAttribute,
																								this.menuItemEditAttLabel,
																								this.menuItemChangeCodingMethod,
																								this.menuItemChangeAllCodings,
																								this.menuItemBuildAttributeTable});
			// 
			// menuItemAddAttribute
			// 
			this.menuItemAddAttribute.Index = 0;
			this.menuItemAddAttribute.Text = "Add New Attribute";
			this.menuItemAddAttribute.Visible = false;
			this.menuItemAddAttribute.Click += new System.EventHandler(this.menuItemAddAttribute_Click);
			// 
			// menuItemRemoveAttribute
			// 
			this.menuItemRemoveAttribute.Index = 1;
			this.menuItemRemoveAttribute.Text = "Remove Attribute";
			this.menuItemRemoveAttribute.Visible = false;
			this.menuItemRemoveAttribute.Click += new System.EventHandler(this.menuItemRemoveAttribute_Click);
			// 
			// menuItemEditAttLabel
			// 
			this.menuItemEditAttLabel.Index = 2;
			this.menuItemEditAttLabel.Text = "Edit Attribute Label";
			this.menuItemEditAttLabel.Click += new System.EventHandler(this.menuItemEditAttLabel_Click);
			// 
			// menuItemChangeCodingMethod
			// 
			this.menuItemChangeCodingMethod.Index = 3;
			this.menuItemChangeCodingMethod.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										this.menuItemCodingPartWorth,
																										this.menuItemCodingLinear,
																										this.menuItemCodingUserSpecified,
																										this.menuItemCodingExcluded});
			this.menuItemChangeCodingMethod.Text = "Change Coding Method";
			// 
			// menuItemCodingPartWorth
			// 
			this.menuItemCodingPartWorth.Checked = true;
			this.menuItemCodingPartWorth.Index = 0;
			this.menuItemCodingPartWorth.Text = "Part Worth";
			this.menuItemCodingPartWorth.Click += new System.EventHandler(this.menuItemCodingPartWorth_Click);
			// 
			// menuItemCodingLinear
			// 
			this.menuItemCodingLinear.Index = 1;
			this.menuItemCodingLinear.Text = "Linear";
			this.menuItemCodingLinear.Click += new System.EventHandler(this.menuItemCodingLinear_Click);
			// 
			// menuItemCodingUserSpecified
			// 
			this.menuItemCodingUserSpecified.Index = 2;
			this.menuItemCodingUserSpecified.Text = "User-specified";
			this.menuItemCodingUserSpecified.Click += new System.EventHandler(this.menuItemCodingUserSpecified_Click);
			// 
			// menuItemCodingExcluded
			// 
			this.menuItemCodingExcluded.Index = 3;
			this.menuItemCodingExcluded.Text = "Excluded";
			this.menuItemCodingExcluded.Click += new System.EventHandler(this.menuItemCodingExcluded_Click);
			// 
			// menuItemChangeAllCodings
			// 
			this.menuItemChangeAllCodings.Index = 4;
			this.menuItemChangeAllCodings.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									  this.menuItemAllPartWorth,
																									  this.menuItemAllLinear,
																									  this.menuItemAllUserSpecified,
																									  this.menuItemAllExcluded});
			this.menuItemChangeAllCodings.Text = "Change All Coding Methods";
			// 
			// menuItemAllPartWorth
			// 
			this.menuItemAllPartWorth.Index = 0;
			this.menuItemAllPartWorth.Text = "Part Worth";
			this.menuItemAllPartWorth.Click += new System.EventHandler(this.menuItemAllPartWorth_Click);
			// 
			// menuItemAllLinear
			// 
			this.menuItemAllLinear.Index = 1;
			this.menuItemAllLinear.Text = "Linear";
			this.menuItemAllLinear.Click += new System.EventHandler(this.menuItemAllLinear_Click);
			// 
			// menuItemAllUserSpecified
			// 
			this.menuItemAllUserSpecified.Index = 2;
			this.menuItemAllUserSpecified.Text = "User-specified";
			this.menuItemAllUserSpecified.Click += new System.EventHandler(this.menuItemAllUserSpecified_Click);
			// 
			// menuItemAllExcluded
			// 
			this.menuItemAllExcluded.Index = 3;
			this.menuItemAllExcluded.Text = "Excluded";
			this.menuItemAllExcluded.Click += new System.EventHandler(this.menuItemAllExcluded_Click);
			// 
			// menuItemBuildAttributeTable
			// 
			this.menuItemBuildAttributeTable.Index = 5;
			this.menuItemBuildAttributeTable.Text = "Get attribute information from data file";
			this.menuItemBuildAttributeTable.Click += new System.EventHandler(this.menuItemBuildAttributeTable_Click);
			// 
			// tabPageTaskList
			// 
			this.tabPageTaskList.Controls.Add(this.lblTaskListInfo);
			this.tabPageTaskList.Controls.Add(this.listViewTaskList);
			this.tabPageTaskList.Controls.Add(this.btBuildTaskFilter);
			this.tabPageTaskList.Location = new System.Drawing.Point(4, 22);
			this.tabPageTaskList.Name = "tabPageTaskList";
			this.tabPageTaskList.Size = new System.Drawing.Size(740, 449);
			this.tabPageTaskList.TabIndex = 3;
			this.tabPageTaskList.Text = "Choice Task Filter";
			// 
			// lblTaskListInfo
			// 
			this.lblTaskListInfo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
			this.lblTaskListInfo.Location = new System.Drawing.Point(4, 4);
			this.lblTaskListInfo.Name = "lblTaskListInfo";
			this.lblTaskListInfo.Size = new System.Drawing.Size(732, 28);
			this.lblTaskListInfo.TabIndex = 1;
			this.lblTaskListInfo.Text = "This list contains information about the choice tasks available in the study.  U" +
				"ncheck any tasks that should not be used in analysis.  Holdout tasks are not incl" +
				"uded by default.";
			// 
			// listViewTaskList
			// 
			this.listViewTaskList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.listViewTaskList.CheckBoxes = true;
			this.listViewTaskList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.columnHeaderTaskLabel,
																								this.columnHeaderTaskType});
			this.listViewTaskList.ContextMenu = this.contextMenuTaskView;
			this.listViewTaskList.FullRowSelect = true;
			this.listViewTaskList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewTaskList.HideSelection = false;
			this.listViewTaskList.LabelEdit = true;
			this.listViewTaskList.LabelWrap = false;
			this.listViewTaskList.Location = new System.Drawing.Point(4, 32);
			this.listViewTaskList.MultiSelect = false;
			this.listViewTaskList.Name = "listViewTaskList";
			this.listViewTaskList.Size = new System.Drawing.Size(732, 412);
			this.listViewTaskList.TabIndex = 0;
			this.listViewTaskList.UseCompatibleStateImageBehavior = false;
			this.listViewTaskList.View = System.Windows.Forms.View.Details;
			this.listViewTaskList.SelectedIndexChanged += new System.EventHandler(this.listViewTaskList_SelectedIndexChanged);
			this.listViewTaskList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewTaskList_ItemCheck);
			this.listViewTaskList.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewTaskList_AfterLabelEdit);
			// 
			// columnHeaderTaskLabel
			// 
			this.columnHeaderTaskLabel.Text = "[Include]  Label";
			this.columnHeaderTaskLabel.Width = 120;
			// 
			// columnHeaderTaskType
			// 
			this.columnHeaderTaskType.Text = "Type";
			// 
			// contextMenuTaskView
			// 
			this.contextMenuTaskView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.menuItemAddTask,
																								 this.menuItemRemoveTask,
																								 this.menuItemTaskType,
																								 this.menuItemBuildTaskList});
			// 
			// menuItemAddTask
			// 
			this.menuItemAddTask.Index = 0;
			this.menuItemAddTask.Text = "Add New Task";
			this.menuItemAddTask.Visible = false;
			this.menuItemAddTask.Click += new System.EventHandler(this.menuItemAddTask_Click);
			// 
			// menuItemRemoveTask
			// 
			this.menuItemRemoveTask.Index = 1;
			this.menuItemRemoveTask.Text = "Remove Task";
			this.menuItemRemoveTask.Visible = false;
			this.menuItemRemoveTask.Click += new System.EventHandler(this.menuItemRemoveTask_Click);
			// 
			// menuItemTaskType
			// 
			this.menuItemTaskType.Index = 2;
			this.menuItemTaskType.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemTaskTypeRandom,
																							  this.menuItemTaskTypeFixed});
			this.menuItemTaskType.Text = "Change Task Type";
			// 
			// menuItemTaskTypeRandom
			// 
			this.menuItemTaskTypeRandom.Index = 0;
			this.menuItemTaskTypeRandom.Text = "Random";
			this.menuItemTaskTypeRandom.Click += new System.EventHandler(this.menuItemTaskTypeRandom_Click);
			// 
			// menuItemTaskTypeFixed
			// 
			this.menuItemTaskTypeFixed.Index = 1;
			this.menuItemTaskTypeFixed.Text = "Holdout";
			this.menuItemTaskTypeFixed.Click += new System.EventHandler(this.menuItemTaskTypeFixed_Click);
			// 
			// menuItemBuildTaskList
			// 
			this.menuItemBuildTaskList.Index = 3;
			this.menuItemBuildTaskList.Text = "Get task list from data file";
			this.menuItemBuildTaskList.Click += new System.EventHandler(this.menuItemBuildTaskList_Click);
			// 
			// btBuildTaskFilter
			// 
			this.btBuildTaskFilter.Location = new System.Drawing.Point(596, 4);
			this.btBuildTaskFilter.Name = "btBuildTaskFilter";
			this.btBuildTaskFilter.Size = new System.Drawing.Size(140, 23);
			this.btBuildTaskFilter.TabIndex = 2;
			this.btBuildTaskFilter.Text = "Get task list from data file";
			this.btBuildTaskFilter.Visible = false;
			this.btBuildTaskFilter.Click += new System.EventHandler(this.btBuildTaskFilter_Click);
			// 
			// tabPageEstimationSettings
			// 
			this.tabPageEstimationSettings.AutoScroll = true;
			this.tabPageEstimationSettings.Controls.Add(this.ctrlEstimationSettings);
			this.tabPageEstimationSettings.Location = new System.Drawing.Point(4, 22);
			this.tabPageEstimationSettings.Name = "tabPageEstimationSettings";
			this.tabPageEstimationSettings.Size = new System.Drawing.Size(740, 449);
			this.tabPageEstimationSettings.TabIndex = 4;
			this.tabPageEstimationSettings.Text = "Estimation Settings";
			// 
			// ctrlEstimationSettings
			// 
			this.ctrlEstimationSettings.BackColor = System.Drawing.SystemColors.Control;
			this.ctrlEstimationSettings.Location = new System.Drawing.Point(4, 0);
			this.ctrlEstimationSettings.Name = "ctrlEstimationSettings";
			this.ctrlEstimationSettings.Size = new System.Drawing.Size(352, 400);
			this.ctrlEstimationSettings.TabIndex = 0;
			// 
			// tabPageAdvEstimationSettings
			// 
			this.tabPageAdvEstimationSettings.Controls.Add(this.ctrlAdvEstimationSettings);
			this.tabPageAdvEstimationSettings.Location = new System.Drawing.Point(4, 22);
			this.tabPageAdvEstimationSettings.Name = "tabPageAdvEstimationSettings";
			this.tabPageAdvEstimationSettings.Size = new System.Drawing.Size(740, 449);
			this.tabPageAdvEstimationSettings.TabIndex = 5;
			this.tabPageAdvEstimationSettings.Text = "Advanced Estimation Settings";
			// 
			// ctrlAdvEstimationSettings
			// 
			this.ctrlAdvEstimationSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlAdvEstimationSettings.Location = new System.Drawing.Point(4, 0);
			this.ctrlAdvEstimationSettings.Name = "ctrlAdvEstimationSettings";
			this.ctrlAdvEstimationSettings.Size = new System.Drawing.Size(352, 304);
			this.ctrlAdvEstimationSettings.TabIndex = 0;
			// 
			// menuProject
			// 
			this.menuProject.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItemFile,
																						this.menuItemEdit,
																						this.menuItemAnalysis,
																						this.menuItemTools});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemFileSave,
																						  this.menuItemFileSaveAs,
																						  this.menuItemFileClose});
			this.menuItemFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItemFile.Text = "&File";
			// 
			// menuItemFileSave
			// 
			this.menuItemFileSave.Index = 0;
			this.menuItemFileSave.MergeOrder = 1;
			this.menuItemFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.menuItemFileSave.Text = "&Save";
			this.menuItemFileSave.Click += new System.EventHandler(this.menuItemFileSave_Click);
			// 
			// menuItemFileSaveAs
			// 
			this.menuItemFileSaveAs.Index = 1;
			this.menuItemFileSaveAs.MergeOrder = 1;
			this.menuItemFileSaveAs.Text = "Save &As...";
			this.menuItemFileSaveAs.Click += new System.EventHandler(this.menuItemFileSaveAs_Click);
			// 
			// menuItemFileClose
			// 
			this.menuItemFileClose.Index = 2;
			this.menuItemFileClose.MergeOrder = 1;
			this.menuItemFileClose.Text = "&Close";
			this.menuItemFileClose.Click += new System.EventHandler(this.menuItemFileClose_Click);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemEditViewDataFile});
			this.menuItemEdit.MergeOrder = 1;
			this.menuItemEdit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItemEdit.Text = "&Edit";
			// 
			// menuItemEditViewDataFile
			// 
			this.menuItemEditViewDataFile.Index = 0;
			this.menuItemEditViewDataFile.Text = "&View Data File...";
			this.menuItemEditViewDataFile.Click += new System.EventHandler(this.menuItemEditViewDataFile_Click);
			// 
			// menuItemAnalysis
			// 
			this.menuItemAnalysis.Index = 2;
			this.menuItemAnalysis.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemAnalysisEstimate});
			this.menuItemAnalysis.MergeOrder = 2;
			this.menuItemAnalysis.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItemAnalysis.Text = "&Analysis";
			// 
			// menuItemAnalysisEstimate
			// 
			this.menuItemAnalysisEstimate.Index = 0;
			this.menuItemAnalysisEstimate.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
			this.menuItemAnalysisEstimate.Text = "&Estimate";
			this.menuItemAnalysisEstimate.Click += new System.EventHandler(this.menuItemAnalysisEstimate_Click);
			// 
			// menuItemTools
			// 
			this.menuItemTools.Index = 3;
			this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemToolsTieDraws,
																						   this.menuItemToolsCreateValFile});
			this.menuItemTools.MergeOrder = 3;
			this.menuItemTools.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItemTools.Text = "&Tools";
			// 
			// menuItemToolsTieDraws
			// 
			this.menuItemToolsTieDraws.Index = 0;
			this.menuItemToolsTieDraws.MergeOrder = 1;
			this.menuItemToolsTieDraws.Text = "&Tie Draws...";
			this.menuItemToolsTieDraws.Click += new System.EventHandler(this.menuItemToolsTieDraws_Click);
			// 
			// menuItemToolsCreateValFile
			// 
			this.menuItemToolsCreateValFile.Index = 1;
			this.menuItemToolsCreateValFile.MergeOrder = 1;
			this.menuItemToolsCreateValFile.Text = "&Create VAL File";
			this.menuItemToolsCreateValFile.Click += new System.EventHandler(this.menuItemToolsCreateValFile_Click);
			// 
			// timerUpdate
			// 
			this.timerUpdate.Enabled = true;
			this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
			// 
			// timerQueryError
			// 
			this.timerQueryError.Enabled = true;
			this.timerQueryError.Interval = 2500;
			this.timerQueryError.Tick += new System.EventHandler(this.timerQueryError_Tick);
			// 
			// statusProject
			// 
			this.statusProject.DefaultMessage = "Ready";
			this.statusProject.Location = new System.Drawing.Point(0, 475);
			this.statusProject.Name = "statusProject";
			this.statusProject.ProgressValue = 0;
			this.statusProject.ShowProgress = false;
			this.statusProject.Size = new System.Drawing.Size(744, 22);
			this.statusProject.TabIndex = 1;
			this.statusProject.Text = "Ready";
			// 
			// FormProject
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(5F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(744, 497);
			this.Controls.Add(this.statusProject);
			this.Controls.Add(this.tabcontrolProject);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.menuProject;
			this.Name = "FormProject";
			this.ShowInTaskbar = false;
			this.Text = "Project.cbchb";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormProject_Closing);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormProject_KeyUp);
			this.Load += new System.EventHandler(this.FormProject_Load);
			this.tabcontrolProject.ResumeLayout(false);
			this.tabPageHome.ResumeLayout(false);
			this.groupBoxEstimation.ResumeLayout(false);
			this.groupBoxNotes.ResumeLayout(false);
			this.tabPageData.ResumeLayout(false);
			this.groupBoxRespData.ResumeLayout(false);
			this.groupBoxRespData.PerformLayout();
			this.tabPageAttributes.ResumeLayout(false);
			this.groupBoxInteractions.ResumeLayout(false);
			this.panelAtts.ResumeLayout(false);
			this.groupBoxLevelInfo.ResumeLayout(false);
			this.tabPageTaskList.ResumeLayout(false);
			this.tabPageEstimationSettings.ResumeLayout(false);
			this.tabPageAdvEstimationSettings.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Win32
		/// <summary>
		/// Declares the user32 EnableWindow function, which enables a window by handle when bEnable
		/// is nonzero and disables it when it is zero.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern int	EnableWindow( IntPtr hWnd, int bEnable );
		#endregion

		#region Event Handlers
		/// <summary>Update the window title</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void timerUpdate_Tick(object sender, System.EventArgs e)
		{
			// get file name...
			string strTitle = IProject.GetProjectFileName();

			// A trailing " *" marks unsaved changes; for example "study.cbchb" becomes
			// "study.cbchb *" while bIsDirty is true.
			if (bIsDirty)
				strTitle += " *";

			// set title...
			this.Text = strTitle;
		}

		/// <summary>Load the project settings</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormProject_Load(object sender, System.EventArgs e)
		{
			// Filling the controls fires change handlers such as richTextBoxNotes_TextChanged and
			// textBoxDataFile_TextChanged, which OR into bIsDirty. The flag is saved here and
			// restored at the end, so merely opening the form does not mark it dirty.
			bool bWasDirty;
			bWasDirty = bIsDirty;
			// Load brackets all control population between UIInitialize(true) and
			// UIInitialize(false). Any early return or exception between the two would leave the
			// first call unmatched.
			IProject.UIInitialize(true);

			// Get all the settings for this project
			richTextBoxNotes.Rtf = IProject.GetNotes();

			// attributes...
			int nAtts, a, j;
			// List rows are added in project index order, so row a is attribute a. Other handlers
			// rely on this when they pass SelectedIndices[0] or a loop index straight to
			// AttributeInfo.
			nAtts = IProject.AttributeInfo.AttributeCount;
			for(a=0; a<nAtts; a++)
			{
				listViewAttributes.Items.Add(
					new ListViewItem(new string[] {
													  IProject.AttributeInfo.GetAttributeLabel(a),
													  IProject.AttributeInfo.GetAttributeCodingMethod(a).ToDescription()
												  }
						)
					);
			}

			// Runs after the attribute rows exist, although FormatInteraction reads labels from
			// the project rather than from the list.
			PopulateInteractions();

			// levels...
			iCachedLevelValueColumnWidth = columnHeaderLevelValue.Width;
			// A zero width here would leave nothing to restore when the column is re-shown for
			// Linear coding, so 100 is used as a fallback.
			if (iCachedLevelValueColumnWidth == 0)
				iCachedLevelValueColumnWidth = 100;

			// data file...
			textBoxDataFile.Text = IProject.DataInfo.GetDataFile();
			
			// population...
			int nTasks;
			// Task rows also follow project index order. The row index is passed back to
			// TaskListInfo on edit, check, type change and remove.
			nTasks = IProject.TaskListInfo.GetTaskCount();
			for(j=0; j<nTasks; j++)
			{
				ListViewItem item;
				item = new ListViewItem(new string[] {
													  IProject.TaskListInfo.GetTaskLabel(j),
													  IProject.TaskListInfo.GetTaskType(j).ToString()
												  }
						);
				// The check state is set before the item joins the list, which shows whether each
				// task is currently included.
				item.Checked = IProject.TaskListInfo.GetIncludeTask(j);

				listViewTaskList.Items.Add(item);
			}

			// Both settings controls get the project and report dirtiness through the same
			// handler, which ORs it into bIsDirty and schedules an error re-check.
			ctrlEstimationSettings.Project = IProject;
			ctrlEstimationSettings.DirtyChanged += new DirtyEventHandler(this.EstimationSettings_DirtyChanged);

			ctrlAdvEstimationSettings.Project = IProject;
			ctrlAdvEstimationSettings.DirtyChanged += new DirtyEventHandler(this.EstimationSettings_DirtyChanged);

			// initialize selection widgets...
			listViewAttributes_SelectedIndexChanged(this, EventArgs.Empty);
			// The three selection handlers are called with no selection, which disables
			// selection-dependent menu items and shows the "no attribute selected" label.
			listViewInteractions_SelectedIndexChanged(this, EventArgs.Empty);
			listViewTaskList_SelectedIndexChanged(this, EventArgs.Empty);

			// Restores the pre-load flag, undoing any dirtiness raised by the population steps
			// above.
			bIsDirty = bWasDirty;
			IProject.UIInitialize(false);
		}

		/// <summary>Close the project file</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemFileClose_Click(object sender, System.EventArgs e)
		{
			// close window (does not return until close is complete)
			this.Close();
		}

		/// <summary>handle the form closing</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormProject_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// has the project changed?
			if (bIsDirty)
			{
				DialogResult dr;
				// Shown only when bIsDirty is set. Leaving e.Cancel false in the No branch lets
				// the form close without saving.
				dr = MessageBox.Show(
					string.Format("The project '{0}' has changed.  Would you like to save your changes?", ProjectFileName), 
					"Save Project",
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question);

				// Yes saves and closes, No closes without saving, and Cancel keeps the window
				// open. The save handler reports its own failures, after which the project is
				// still changed and the window stays open.
				if (dr == DialogResult.Yes)
				{
					try
					{
						menuItemFileSave_Click(this, EventArgs.Empty);
						// The save handler shows its own error and leaves bIsDirty set when saving
						// fails, so the close is cancelled exactly when the project is still
						// unsaved.
						e.Cancel = bIsDirty;
					}
					catch (Exception exc)
					{
						MessageBox.Show(exc.Message, exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						// Reached only if the save handler itself throws. Closing is cancelled so
						// no edits are lost.
						e.Cancel = true;
					}
				}
				else if(dr == DialogResult.Cancel)
				{
					// Cancel keeps the window open and leaves the project and flag unchanged.
					e.Cancel = true;
				}
			}
		}

		/// <summary>Save the project to file</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemFileSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Save the project to its current file
				IProject.Save();
				// The project's new dirty status replaces the flag instead of being ORed into it.
				bIsDirty = IProject.GetDirtyStatus();
				// A save can change error results that depend on the file, so the checklist is
				// re-queried.
				bEventOccurred = true;
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Opens a Save As dialog that starts in the project's folder and defaults to the .cbchb
		/// extension. If the user cancels, nothing changes.
		/// </summary>
		private void menuItemFileSaveAs_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog sfdSave;
			sfdSave = new SaveFileDialog();
			sfdSave.Filter = CBCHBProject.CBCHBProject.ProjectFilter;
			sfdSave.AddExtension = true;
			sfdSave.DefaultExt = "cbchb";
			sfdSave.InitialDirectory = IProject.GetProjectPath();
			sfdSave.RestoreDirectory = true;
			sfdSave.Title = "Save As";

			// RestoreDirectory puts the process's current directory back after the dialog closes,
			// so later relative paths are unaffected.
			if (sfdSave.ShowDialog() == DialogResult.OK)
			{
				// Save the project as the dialog selection
				bIsDirty = IProject.SaveAs(sfdSave.FileName);
				// The bool returned by SaveAs is taken directly as the new dirty state, replacing
				// any earlier value.
				bEventOccurred = true;
			}
		}

		/// <summary>
		/// Opens the tie-draws dialog modally on the same project. Any report it produces goes to
		/// this form's MDI parent.
		/// </summary>
		private void menuItemToolsTieDraws_Click(object sender, System.EventArgs e)
		{
			FormTieDraws dlg;
			dlg = new FormTieDraws();
			dlg.Project = IProject;
			dlg.ReportMdiParent = MdiParent;
			dlg.ShowDialog();
		}

		/// <summary>
		/// Casts the project to IExportLegacyFiles, so the project object must implement that
		/// interface. Progress goes to statusProject, and prompts go through a FeedbackRequest
		/// built on this form.
		/// </summary>
		private void menuItemToolsCreateValFile_Click(object sender, System.EventArgs e)
		{
			((IExportLegacyFiles)IProject).CreateVALFile(statusProject, new FeedbackRequest(this));
		}

		private void EstimationSettings_DirtyChanged(object sender, DirtyEventArgs e)
		{
			// ORing means a settings control that reports IsDirty false never clears changes made
			// elsewhere in the form.
			bIsDirty |= e.IsDirty;
			bEventOccurred = true;
		}

		/// <summary>
		/// Implements IInterfaceFeedback so project code can ask the user questions. MessageBox
		/// style maps the options to buttons and an icon, and any other style opens a
		/// FormBuildReport dialog with the text as the report.
		/// </summary>
		public DialogResult RequestFeedback(InterfaceFeedbackStyle enumStyle, 
			string strText, string strCaption, InterfaceFeedbackOptions enumOptions)
		{
			if (enumStyle == InterfaceFeedbackStyle.MessageBox)
			{
				MessageBoxButtons mbb;
				MessageBoxIcon mbi;
				DialogResult dr;

				// OkAbort shows a single OK button, so the user cannot pick Abort directly. The
				// mapping afterwards turns that OK into Cancel.
				switch (enumOptions)
				{
					case InterfaceFeedbackOptions.Ok:
					case InterfaceFeedbackOptions.OkAbort:
						mbb = MessageBoxButtons.OK;
						mbi = MessageBoxIcon.Asterisk;
						break;
					case InterfaceFeedbackOptions.OkCancel:
						mbb = MessageBoxButtons.OKCancel;
						mbi = MessageBoxIcon.Question;
						break;
					case InterfaceFeedbackOptions.YesNo:
						mbb = MessageBoxButtons.YesNo;
						mbi = MessageBoxIcon.Question;
						break;
					case InterfaceFeedbackOptions.YesNoCancel:
						mbb = MessageBoxButtons.YesNoCancel;
						mbi = MessageBoxIcon.Question;
						break;
					default:
						mbb = MessageBoxButtons.OK;
						mbi = MessageBoxIcon.Asterisk;
						break;
				}

				// return results...
				dr = MessageBox.Show(
					this,
					strText,
					strCaption,
					mbb,
					mbi);

				// For example, with OkAbort the user presses OK, the dialog returns OK, and the
				// caller receives Cancel, which it reads as "stop".
				if (dr == DialogResult.OK && enumOptions == InterfaceFeedbackOptions.OkAbort)
					return DialogResult.Cancel;

				// return the actual selection
				return dr;
			}

			// custom window, assume we are going to report...
			FormBuildReport dlgReport;
			// The report dialog allows continuing only for Ok and OkCancel. For YesNo, YesNoCancel
			// and OkAbort it is a stop-only report.
			dlgReport = new FormBuildReport();
			dlgReport.BuildReport = strText;
			dlgReport.AllowContinue = (enumOptions == InterfaceFeedbackOptions.Ok ||
				enumOptions == InterfaceFeedbackOptions.OkCancel);
			// Casts MdiParent to FormMain, so this path needs the form to be hosted as an MDI
			// child of FormMain.
			dlgReport.DataFont = ((FormMain)MdiParent).GetDataEditorFont();

			return dlgReport.ShowDialog(this);
		}

		private void timerQueryError_Tick(object sender, System.EventArgs e)
		{
			// Skips all work between changes. Clearing and refilling the list every 2.5 s would
			// also lose scrolling and selection.
			if (bEventOccurred)
			{
				// The selection is remembered by index. It is restored only if that index still
				// exists after the rebuild; for example, a selected row 3 is dropped when only 2
				// problems remain.
				int nSelectedIndex = -1;

				// save current selection
				if (listViewCheckList.SelectedIndices.Count > 0)
					nSelectedIndex = listViewCheckList.SelectedIndices[0];

				// regenerate items
				listViewCheckList.Items.Clear();

				// get errors...
				if (IProject != null)
				{
					// Copies the query result into an array once, so the enumeration is not
					// repeated for the null/empty test and the loop.
					IErrorQueryInfo[] pErrorInfo = System.Linq.Enumerable.ToArray(IProject.QueryErrors());

					bool bIsAnyErrors = false;

					// add them...
					if (pErrorInfo != null && pErrorInfo.Length > 0)
					{
						foreach (IErrorQueryInfo qei in pErrorInfo)
						{
							if (qei.Type == ErrorQueryType.Error)
								bIsAnyErrors = true;

							// The image index is the numeric value of the error type, so the order
							// of images in imageListChecklist must match the ErrorQueryType values.
							listViewCheckList.Items.Add(new ListViewItem(
								new string[]{qei.Text}, (int)qei.Type)
								);
						}
					}
					else
					{
						// With no problems, a single row uses the last image in
						// imageListChecklist. This depends on that image being the last one added.
						listViewCheckList.Items.Add(new ListViewItem(
							new string[]{"No errors or warnings were found.","What the heck"}, 
							imageListChecklist.Images.Count-1)
							);
					}

					// restore selection...
					if (nSelectedIndex > -1 && nSelectedIndex < listViewCheckList.Items.Count)
						listViewCheckList.Items[nSelectedIndex].Selected = true;

					// toggle estimation
					btEstimate.Enabled = !bIsAnyErrors;
					// The merged main-menu item is changed only when it is out of step. For
					// example, if errors now exist and the item is still enabled, both sides equal
					// true, so it is disabled and FormMain re-merges its menus. Otherwise no
					// re-merge happens.
					if (menuItemAnalysisEstimate.Enabled == bIsAnyErrors)
					{
						menuItemAnalysisEstimate.Enabled = !bIsAnyErrors;
						((FormMain)MdiParent).UpdateMergedMenus();
					}
				}

				// record
				bEventOccurred = false;
			}
		}

		/// <summary>
		/// Estimation requires the project to be saved first. EstimateProject is handed the
		/// project's file name rather than IProject, and it runs synchronously on the UI thread
		/// with the tabs disabled. Answering No to the save prompt, or a save that leaves bIsDirty
		/// set, returns without estimating.
		/// </summary>
		private void btEstimate_Click(object sender, System.EventArgs e)
		{
			// Make sure that the project is saved before running analysis
			if (bIsDirty)
			{
				DialogResult dr;
				dr = MessageBox.Show(
					string.Format("The project '{0}' has changed.  You must save your changes before continuing.  Would you like to save your changes and continue?", ProjectFileName), 
					"Save Project",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question);

				// The save handler reports its own failures in a message box. A project still
				// unsaved afterwards is not estimated.
				if (dr == DialogResult.Yes)
				{
					try
					{
						menuItemFileSave_Click(this, EventArgs.Empty);
						// The save handler swallows its own errors, so a failed save is detected
						// here through the still-set flag rather than through an exception.
						if (bIsDirty)
							return;
					}
					catch (Exception exc)
					{
						MessageBox.Show(exc.Message, exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
				}
				else
					return;
			}

			// invoke running the estimation in the model class
			this.Cursor = Cursors.WaitCursor;

			// turn off the tabs since we can't cancel
			tabcontrolProject.Enabled = false;

			// set focus to the status strip (hopefully this will force updates
			// before we go into the long user-prompt method).
			statusProject.Focus();

			// do estimation...
			CBCHBProject.CBCHBProject.EstimateProject(IProject.GetProjectFileName(),
				new CBCHBProjectLock(),
				new UserIDLicense(IUserID),
				false,
				new CoUtilGraphLib.UtilityGraphClass(),
				this.Handle,
				statusProject, 
				new FeedbackRequest(this),
				this.IAppSettings);
				
			// restore the tabs
			tabcontrolProject.Enabled = true;

			// Runs after EstimateProject returns. The tab control was re-enabled just before, so
			// the form is usable again.
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Fires on every keystroke and on the Rtf assignment in Load. Each time, the whole RTF
		/// text is pushed into the project.
		/// </summary>
		private void richTextBoxNotes_TextChanged(object sender, System.EventArgs e)
		{
			// notes text changed, update...
			bIsDirty |= IProject.SetNotes(richTextBoxNotes.Rtf);
			bEventOccurred = true;
		}

		/// <summary>
		/// The Analysis &gt; Estimate menu item shares the button's save check and estimation path.
		/// </summary>
		private void menuItemAnalysisEstimate_Click(object sender, System.EventArgs e)
		{
			btEstimate_Click(sender, e);
		}

		#region Attributes

		/// <summary>
		/// Exactly one of the four per-attribute coding items ends up checked, matching the given
		/// coding.
		/// </summary>
		private void SetCodingMenuCheck(AttributeCodingMethod coding)
		{
			// check only the current coding...
			menuItemCodingPartWorth.Checked = (coding==AttributeCodingMethod.PartWorth);
			menuItemCodingLinear.Checked = (coding==AttributeCodingMethod.Linear);
			menuItemCodingUserSpecified.Checked = (coding==AttributeCodingMethod.UserSpecified);
			menuItemCodingExcluded.Checked = (coding==AttributeCodingMethod.Excluded);
		}

		/// <summary>Sets the width of the level value column based on the attribute type</summary>
		/// <param name="coding"></param>
		private void SetLevelValueColumnWidth(AttributeCodingMethod coding)
		{
			// Only Linear coding shows the level Value column; for every other coding it is hidden
			// by setting its width to 0. For example, at width 100, choosing Part Worth caches 100
			// and sets 0, and later choosing Linear finds width 0 with cache 100 and restores 100.
			if (coding==AttributeCodingMethod.Linear)
			{
				if (columnHeaderLevelValue.Width == 0 && iCachedLevelValueColumnWidth>0)
				{
					columnHeaderLevelValue.Width = iCachedLevelValueColumnWidth;
				}
			}
			else if(columnHeaderLevelValue.Width > 0)
			{
				// cache level value column width
				iCachedLevelValueColumnWidth = columnHeaderLevelValue.Width;
				// A user-resized width is cached before hiding, so the next Linear attribute shows
				// the column at that width.
				columnHeaderLevelValue.Width = 0;
			}
		}

		/// <summary>
		/// Rebuilds the level pane for the selected attribute and sets which of the level list, the
		/// user-specified note and the "no attribute" label is shown. Load also calls it with no
		/// selection to set the initial state.
		/// </summary>
		private void listViewAttributes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			statusProject.SetMessage("Loading attribute information, please wait...");
			this.Cursor = Cursors.WaitCursor;

			bool bIsSelection;
			// MultiSelect is off, so at most one row is selected and index 0 is the selection.
			bIsSelection = listViewAttributes.SelectedIndices.Count > 0;

			this.menuItemRemoveAttribute.Enabled = bIsSelection;
			this.menuItemEditAttLabel.Enabled = bIsSelection;
			this.menuItemChangeCodingMethod.Enabled = bIsSelection;
			this.menuItemChangeAllCodings.Enabled = bIsSelection;

			if (bIsSelection)
			{
				this.lblNoAttSelected.Visible = false;

				// rebuild level list
				listViewLevelInfo.Items.Clear();
				// The list row index is used directly as the project attribute index. This relies
				// on rows staying in project order.
				int nIdx = listViewAttributes.SelectedIndices[0]; // attribute index
				int l,nLevels;
				nLevels = IProject.AttributeInfo.GetAttributeLevelCount(nIdx);
				for(l=0; l<nLevels; l++)
				{
					listViewLevelInfo.Items.Add(new ListViewItem(
						new string[]{
										IProject.AttributeInfo.GetAttributeLevelLabel(nIdx, l),
										IProject.AttributeInfo.GetAttributeLevelValue(nIdx, l).ToString()
									}
						));

				}

				// set coding menu...
				AttributeCodingMethod coding;
				// The coding is read back from the project, not from the row's Coding text, so the
				// menu checks reflect the stored value.
				coding = IProject.AttributeInfo.GetAttributeCodingMethod(nIdx);
				SetCodingMenuCheck(coding);

				// apply visibility...
				switch(coding)
				{
					// Part-worth and linear attributes show their levels as editable; only the
					// Value column's width differs, and SetLevelValueColumnWidth handles that
					// below.
					case AttributeCodingMethod.PartWorth:
					case AttributeCodingMethod.Linear:
						groupBoxLevelInfo.Enabled = true;
						listViewLevelInfo.Enabled = true;
						listViewLevelInfo.Visible = true;
						lblUserSpecifiedAtt.Visible = false;
						break;
					// User-specified attributes take values from the data file, so the level list
					// is hidden and the explanatory label shown instead. listViewLevelInfo.Enabled
					// is left as it was.
					case AttributeCodingMethod.UserSpecified:
						groupBoxLevelInfo.Enabled = true;
						listViewLevelInfo.Visible = false;
						lblUserSpecifiedAtt.Visible = true;
						break;
					// Excluded attributes still show their levels, but the whole group is disabled
					// so they cannot be edited.
					case AttributeCodingMethod.Excluded:
						groupBoxLevelInfo.Enabled = false;
						listViewLevelInfo.Enabled = false;
						listViewLevelInfo.Visible = true;
						lblUserSpecifiedAtt.Visible = false;
						break;
				}

				// Called after the visibility switch so the column width also follows the coding
				// when the list is shown.
				SetLevelValueColumnWidth(coding);
			}
			else
			{
				// With no selection the level list keeps whatever rows it last held, but hiding it
				// and showing lblNoAttSelected keeps them out of view.
				groupBoxLevelInfo.Enabled = false;
				listViewLevelInfo.Visible = false;
				lblNoAttSelected.Visible = true;
				lblUserSpecifiedAtt.Visible = false;
			}

			this.Cursor = Cursors.Default;
			statusProject.RestoreDefaultMessage();
		}

		/// <summary>
		/// Commits an in-place rename of an attribute to the project.
		/// </summary>
		private void listViewAttributes_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// e.Label is null when an edit ends without a new label. Blank or whitespace-only
			// labels are refused with CancelEdit, which puts the old text back. Accepted labels
			// are stored untrimmed.
			if (e.Label != null && e.Label.Trim() != null && e.Label.Trim().Length > 0)
			{
				// e.Item is the row index, which equals the attribute index in the project.
				bIsDirty |= IProject.AttributeInfo.SetAttributeLabel(e.Item, e.Label);
				bEventOccurred = true;
			}
			else
				e.CancelEdit = true;
		}

		/// <summary>
		/// Adds a part-worth attribute with rank order None to the project and appends a matching
		/// row, keeping rows and project indices aligned.
		/// </summary>
		private void menuItemAddAttribute_Click(object sender, System.EventArgs e)
		{
			// The default name counts existing rows plus one. For example, with 3 rows it is
			// "Attribute4"; after a removal the number can repeat a label that is already in use.
			string sLabel = string.Format("Attribute{0}", listViewAttributes.Items.Count+1);
			bIsDirty |= IProject.AttributeInfo.AddAttribute(sLabel, AttributeCodingMethod.PartWorth, AttributeRankOrder.None);
			bEventOccurred = true;
			listViewAttributes.Items.Add(new ListViewItem(
				new string[]{sLabel, AttributeCodingMethod.PartWorth.ToDescription()})
				);
		}

		/// <summary>
		/// Asks for confirmation, then removes the selected attribute from the project and its row
		/// from the list, at the same index.
		/// </summary>
		private void menuItemRemoveAttribute_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(
				"Are you sure you want to remove the selected attribute?", 
				"Remove Attribute", 
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.No) return;

			// remove from project
			int nIdx = listViewAttributes.SelectedIndices[0];
			// The project removal comes before the list removal. Removing the row can fire
			// SelectedIndexChanged, which re-reads the project by index.
			bIsDirty |= IProject.AttributeInfo.RemoveAttribute(nIdx);
			bEventOccurred = true;

			// remove from list
			listViewAttributes.Items.RemoveAt(nIdx);
		}

		/// <summary>
		/// Starts in-place editing; the result arrives in listViewAttributes_AfterLabelEdit.
		/// </summary>
		private void menuItemEditAttLabel_Click(object sender, System.EventArgs e)
		{
			if (listViewAttributes.SelectedIndices.Count > 0)
				listViewAttributes.SelectedItems[0].BeginEdit();
		}

		/// <summary>
		/// The four single-attribute coding handlers share one pattern: they update the menu checks
		/// and column width even with nothing selected, then store the coding for the selected
		/// attribute, refresh the row's Coding text and set the level pane's visibility.
		/// </summary>
		private void menuItemCodingPartWorth_Click(object sender, System.EventArgs e)
		{
			SetCodingMenuCheck(AttributeCodingMethod.PartWorth);
			SetLevelValueColumnWidth(AttributeCodingMethod.PartWorth);

			// With no selection only the menu and column state change; nothing is written to the
			// project and the dirty flag is left alone.
			if (listViewAttributes.SelectedIndices.Count > 0)
			{
				int nIdx = listViewAttributes.SelectedIndices[0];
				bIsDirty |= IProject.AttributeInfo.SetAttributeCodingMethod(nIdx, AttributeCodingMethod.PartWorth);
				bEventOccurred = true;
				// The row text is re-read from the project rather than taken from the requested
				// value, so it shows whatever the project actually stored.
				listViewAttributes.Items[nIdx].SubItems[1].Text = 
					IProject.AttributeInfo.GetAttributeCodingMethod(nIdx).ToDescription();

				groupBoxLevelInfo.Enabled = true;
				listViewLevelInfo.Enabled = true;
				listViewLevelInfo.Visible = true;
				lblUserSpecifiedAtt.Visible = false;
			}
		}

		/// <summary>
		/// Linear coding shows the Value column, restoring the cached width if it was hidden.
		/// </summary>
		private void menuItemCodingLinear_Click(object sender, System.EventArgs e)
		{
			SetCodingMenuCheck(AttributeCodingMethod.Linear);
			SetLevelValueColumnWidth(AttributeCodingMethod.Linear);

			if (listViewAttributes.SelectedIndices.Count > 0)
			{
				int nIdx = listViewAttributes.SelectedIndices[0];
				bIsDirty |= IProject.AttributeInfo.SetAttributeCodingMethod(nIdx, AttributeCodingMethod.Linear);
				bEventOccurred = true;
				listViewAttributes.Items[nIdx].SubItems[1].Text = 
					IProject.AttributeInfo.GetAttributeCodingMethod(nIdx).ToDescription();

				groupBoxLevelInfo.Enabled = true;
				listViewLevelInfo.Enabled = true;
				listViewLevelInfo.Visible = true;
				lblUserSpecifiedAtt.Visible = false;
			}
		}

		/// <summary>
		/// User-specified coding hides the level list and shows the note that values come from the
		/// data file.
		/// </summary>
		private void menuItemCodingUserSpecified_Click(object sender, System.EventArgs e)
		{
			SetCodingMenuCheck(AttributeCodingMethod.UserSpecified);
			SetLevelValueColumnWidth(AttributeCodingMethod.UserSpecified);

			if (listViewAttributes.SelectedIndices.Count > 0)
			{
				int nIdx = listViewAttributes.SelectedIndices[0];
				bIsDirty |= IProject.AttributeInfo.SetAttributeCodingMethod(nIdx, AttributeCodingMethod.UserSpecified);
				bEventOccurred = true;
				listViewAttributes.Items[nIdx].SubItems[1].Text = 
					IProject.AttributeInfo.GetAttributeCodingMethod(nIdx).ToDescription();

				groupBoxLevelInfo.Enabled = true;
				listViewLevelInfo.Visible = false;
				lblUserSpecifiedAtt.Visible = true;
			}
		}

		/// <summary>
		/// Excluded coding keeps the levels visible but disables the group, matching the Excluded
		/// case in listViewAttributes_SelectedIndexChanged.
		/// </summary>
		private void menuItemCodingExcluded_Click(object sender, System.EventArgs e)
		{
			SetCodingMenuCheck(AttributeCodingMethod.Excluded);
			SetLevelValueColumnWidth(AttributeCodingMethod.Excluded);

			if (listViewAttributes.SelectedIndices.Count > 0)
			{
				int nIdx = listViewAttributes.SelectedIndices[0];
				bIsDirty |= IProject.AttributeInfo.SetAttributeCodingMethod(nIdx, AttributeCodingMethod.Excluded);
				bEventOccurred = true;
				listViewAttributes.Items[nIdx].SubItems[1].Text = 
					IProject.AttributeInfo.GetAttributeCodingMethod(nIdx).ToDescription();

				groupBoxLevelInfo.Enabled = false;
				listViewLevelInfo.Enabled = false;
				listViewLevelInfo.Visible = true;
				lblUserSpecifiedAtt.Visible = false;
			}
		}

		/// <summary>
		/// Level remove and edit commands are enabled only while a level row is selected. The add
		/// command is not tied to selection.
		/// </summary>
		private void listViewLevelInfo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool bIsSelection;
			bIsSelection = listViewLevelInfo.SelectedIndices.Count > 0;

			this.menuItemRemoveLevel.Enabled = bIsSelection;
			this.menuItemEditLevelLabel.Enabled = bIsSelection;
			this.menuItemEditLevelValue.Enabled = bIsSelection;
		}

		/// <summary>
		/// Same label rules as attribute labels: null or blank input cancels the edit. The level is
		/// found through the currently selected attribute, so an attribute must still be selected
		/// when the edit ends.
		/// </summary>
		private void listViewLevelInfo_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			if (e.Label != null && e.Label.Trim() != null && e.Label.Trim().Length > 0)
			{
				bIsDirty |= IProject.AttributeInfo.SetAttributeLevelLabel(
					listViewAttributes.SelectedIndices[0], 
					e.Item, e.Label);
				bEventOccurred = true;
			}
			else
				e.CancelEdit = true;
		}

		/// <summary>
		/// Appends a level to the selected attribute, in the project and in the list, at the next
		/// position.
		/// </summary>
		private void menuItemAddLevel_Click(object sender, System.EventArgs e)
		{
			// no clone method, so just default to n+1 levels...
			string sLabel = string.Format("Level{0}", listViewLevelInfo.Items.Count+1);
			// Both label and value come from the row count. For example, with 3 levels the new one
			// is "Level4" with value 4.
			double dbLevelValue = listViewLevelInfo.Items.Count+1;

			bIsDirty |= IProject.AttributeInfo.AddAttributeLevel(
				listViewAttributes.SelectedIndices[0], sLabel, dbLevelValue);
			bEventOccurred = true;

			listViewLevelInfo.Items.Add(new ListViewItem(
				new string[]{sLabel, dbLevelValue.ToString()}));
		}

		/// <summary>
		/// Asks for confirmation, then removes the selected level of the selected attribute from
		/// the project and from the list, at the same index.
		/// </summary>
		private void menuItemRemoveLevel_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(
				"Are you sure you want to remove the selected level?", 
				"Remove Level", 
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.No) return;

			// remove from project...
			int nLevel = listViewLevelInfo.SelectedIndices[0];
			bIsDirty |= IProject.AttributeInfo.RemoveAttributeLevel(listViewAttributes.SelectedIndices[0], nLevel);
			bEventOccurred = true;

			// remove from list
			listViewLevelInfo.Items.RemoveAt(nLevel);
		}

		private void menuItemEditLevelLabel_Click(object sender, System.EventArgs e)
		{
			if (listViewLevelInfo.SelectedIndices.Count > 0)
				listViewLevelInfo.SelectedItems[0].BeginEdit();
		}

		/// <summary>
		/// Edits a level's numeric value through a modal dialog. It reads both selections
		/// unguarded, so it relies on the level item being enabled only while a level is selected.
		/// </summary>
		private void menuItemEditLevelValue_Click(object sender, System.EventArgs e)
		{
			int nAttIdx, nLevelIdx;
			nAttIdx = listViewAttributes.SelectedIndices[0];
			nLevelIdx = listViewLevelInfo.SelectedIndices[0];

			FormEditLevelValue dlgLevel;
			dlgLevel = new FormEditLevelValue();
			// The dialog starts from the stored value. Cancelling leaves the project, list and
			// dirty flag untouched.
			dlgLevel.LevelValue = IProject.AttributeInfo.GetAttributeLevelValue(
				nAttIdx, nLevelIdx);

			if (dlgLevel.ShowDialog() == DialogResult.OK)
			{
				double dbValue;
				dbValue = dlgLevel.LevelValue;
				bIsDirty |= IProject.AttributeInfo.SetAttributeLevelValue(nAttIdx, nLevelIdx, dbValue);
				bEventOccurred = true;
				// The row shows the value the dialog returned, formatted with double.ToString in
				// the current culture.
				listViewLevelInfo.Items[nLevelIdx].SubItems[1].Text = dbValue.ToString();
			}
		}
		#endregion

		#region Interactions

		/// <summary>Format an interaction</summary>
		/// <param name="iIdx">Index</param>
		/// <returns>Formatted index</returns>
		private string FormatInteraction(int iIdx)
		{
			// Turns an interaction index into display text naming both attributes by label.
			int iAtt1 = 0, iAtt2 = 0;
			IProject.AttributeInfo.GetInteraction(iIdx, ref iAtt1, ref iAtt2);

			// An attribute removed since the pair was made shows as a placeholder, as in the
			// constraint list, so that the window still opens.
			int iAttCnt = IProject.AttributeInfo.AttributeCount;
			// Only indices at or above the attribute count get the placeholder. For example, with
			// 3 attributes, an interaction referring to attribute 5 shows as "UNKNOWNATT_5".
			string sAtt1 = (iAtt1 < iAttCnt) ? IProject.AttributeInfo.GetAttributeLabel(iAtt1) : string.Format("UNKNOWNATT_{0}", iAtt1);
			string sAtt2 = (iAtt2 < iAttCnt) ? IProject.AttributeInfo.GetAttributeLabel(iAtt2) : string.Format("UNKNOWNATT_{0}", iAtt2);

			return string.Format("'{0}' interacts with '{1}'", sAtt1, sAtt2);
		}

		/// <summary>Populate the interactions with their labels</summary>
		private void PopulateInteractions()
		{
			// Rebuilds the interaction list from the project in index order, so row j is
			// interaction j.
			int nInt = IProject.AttributeInfo.InteractionCount;
			// Clear on a ListView also removes its columns. This list is in List view and has
			// none, so only the items go.
			listViewInteractions.Clear();
			for(int j=0; j<nInt; ++j)
			{
				listViewInteractions.Items.Add(new ListViewItem(FormatInteraction(j)));
			}

			// update selection...
			listViewInteractions_SelectedIndexChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Remove and Edit are enabled only while an interaction is selected. Rebuilding the list
		/// drops the selection, which is why PopulateInteractions calls this afterwards.
		/// </summary>
		private void listViewInteractions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool bIsSelection;
			bIsSelection = listViewInteractions.SelectedIndices.Count > 0;

			menuItemRemoveInteraction.Enabled = bIsSelection;
			menuItemEditInteraction.Enabled = bIsSelection;
		}

		/// <summary>
		/// The dialog gets the project so it can offer the attributes. On OK its chosen pair is
		/// added and the list is rebuilt from the project.
		/// </summary>
		private void menuItemAddInteraction_Click(object sender, System.EventArgs e)
		{
			FormAddEditInteraction dlgAE = new FormAddEditInteraction();
			dlgAE.Project = IProject;

			if (dlgAE.ShowDialog() == DialogResult.OK)
			{
				// Interactions are stored as a pair of attribute indices taken from
				// dlgAE.Attribute1 and dlgAE.Attribute2.
				bIsDirty |= IProject.AttributeInfo.AddInteraction(dlgAE.Attribute1, dlgAE.Attribute2);
				bEventOccurred = true;
				PopulateInteractions();
			}
		}

		/// <summary>
		/// Asks for confirmation, then removes the selected interaction by index and rebuilds the
		/// list, which clears the selection.
		/// </summary>
		private void menuItemRemoveInteraction_Click(object sender, System.EventArgs e)
		{
			if (listViewInteractions.SelectedIndices.Count > 0)
			{
				if (MessageBox.Show(
					"Are you sure you want to remove the selected interaction?", 
					"Remove Interaction", 
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.No) return;

				bIsDirty |= IProject.AttributeInfo.RemoveInteraction(listViewInteractions.SelectedIndices[0]);
				bEventOccurred = true;
				PopulateInteractions();
			}
		}

		/// <summary>
		/// Double-clicking a selected interaction opens the same edit dialog as the context menu.
		/// </summary>
		private void listViewInteractions_DoubleClick(object sender, System.EventArgs e)
		{
			if (listViewInteractions.SelectedIndices.Count > 0)
			{
				menuItemEditInteraction_Click(sender, e); // make edit happen
			}
		}

		/// <summary>
		/// In edit mode the dialog is given the index of the interaction being edited. On OK the
		/// pair at that index is replaced and the list rebuilt.
		/// </summary>
		private void menuItemEditInteraction_Click(object sender, System.EventArgs e)
		{
			if (listViewInteractions.SelectedIndices.Count > 0)
			{
				FormAddEditInteraction dlgAE = new FormAddEditInteraction();
				dlgAE.Project = IProject;
				dlgAE.EditMode = true;
				dlgAE.EditIndex = listViewInteractions.SelectedIndices[0];

				if (dlgAE.ShowDialog() == DialogResult.OK)
				{
					// Read again after the modal dialog closes. The selection is unchanged by
					// then, because the list is only rebuilt after this call.
					bIsDirty |= IProject.AttributeInfo.SetInteraction(
						listViewInteractions.SelectedIndices[0],
						dlgAE.Attribute1, 
						dlgAE.Attribute2);
					bEventOccurred = true;
					PopulateInteractions();
				}
			}
		}

		/// <summary>
		/// Replaces the attribute table with one read from the data file. It asks first only when
		/// rows already exist; with an empty list it proceeds without a prompt.
		/// </summary>
		private void menuItemBuildAttributeTable_Click(object sender, System.EventArgs e)
		{
			// check for existing attributes...
			if (listViewAttributes.Items.Count > 0 && MessageBox.Show(
				"There are attributes currently defined in the project.  This will replace existing attributes, levels, and remove all interactions.  Do you want to continue?", 
				"Replace list?", 
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.No) return;

			statusProject.SetMessage("Reading attribute information from data file, please wait...");
			this.Cursor = Cursors.WaitCursor;

			// insert attributes...
			IProject.BuildAttributesFromDataFile();
			// The build call's effect is read back through the project's overall dirty status and
			// ORed in, so an unchanged project leaves the flag as it was.
			bIsDirty |= IProject.GetDirtyStatus();
			bEventOccurred = true;
			// All rows are rebuilt from the project in index order, keeping row and attribute
			// indices aligned after the replacement.
			listViewAttributes.Items.Clear();

			// populate...
			int nAtts, a;
			nAtts = IProject.AttributeInfo.AttributeCount;
			for(a=0; a<nAtts; a++)
			{
				listViewAttributes.Items.Add(
					new ListViewItem(new string[] {
													  IProject.AttributeInfo.GetAttributeLabel(a),
													  IProject.AttributeInfo.GetAttributeCodingMethod(a).ToDescription()
												  }
						)
					);
			}

			// show interactions...
			PopulateInteractions();

			// close preload...
			this.Cursor = Cursors.Default;
			statusProject.RestoreDefaultMessage();
		}

		/// <summary>
		/// The four "change all" handlers set one coding on every project attribute in turn. They
		/// also set the menu checks, column width and level pane as if that coding applied to the
		/// current selection.
		/// </summary>
		private void menuItemAllPartWorth_Click(object sender, System.EventArgs e)
		{
			SetCodingMenuCheck(AttributeCodingMethod.PartWorth);
			SetLevelValueColumnWidth(AttributeCodingMethod.PartWorth);

			// The loop runs over the project's attribute count and indexes list rows by the same
			// number, so it depends on the list holding exactly one row per attribute. With zero
			// attributes only the menu and column changes happen.
			int nCount = IProject.AttributeInfo.AttributeCount;
			for(int z=0; z<nCount; ++z)
			{
				bIsDirty |= IProject.AttributeInfo.SetAttributeCodingMethod(z, AttributeCodingMethod.PartWorth);
				bEventOccurred = true;
				// Each row's text is re-read from the project after its coding is set.
				listViewAttributes.Items[z].SubItems[1].Text = 
					IProject.AttributeInfo.GetAttributeCodingMethod(z).ToDescription();

				// These pane settings do not depend on z; they are repeated on each pass and end
				// in the same state as one assignment would.
				groupBoxLevelInfo.Enabled = true;
				listViewLevelInfo.Enabled = true;
				listViewLevelInfo.Visible = true;
				lblUserSpecifiedAtt.Visible = false;
			}
		}

		/// <summary>
		/// Applies Linear coding to every attribute, which also makes the Value column visible for
		/// the shown level list.
		/// </summary>
		private void menuItemAllLinear_Click(object sender, System.EventArgs e)
		{
			SetCodingMenuCheck(AttributeCodingMethod.Linear);
			SetLevelValueColumnWidth(AttributeCodingMethod.Linear);

			int nCount = IProject.AttributeInfo.AttributeCount;
			for(int z=0; z<nCount; ++z)
			{
				bIsDirty |= IProject.AttributeInfo.SetAttributeCodingMethod(z, AttributeCodingMethod.Linear);
				bEventOccurred = true;
				listViewAttributes.Items[z].SubItems[1].Text = 
					IProject.AttributeInfo.GetAttributeCodingMethod(z).ToDescription();

				groupBoxLevelInfo.Enabled = true;
				listViewLevelInfo.Enabled = true;
				listViewLevelInfo.Visible = true;
				lblUserSpecifiedAtt.Visible = false;
			}
		}

		/// <summary>
		/// Applies User-specified coding to every attribute and swaps the level list for the
		/// explanatory label.
		/// </summary>
		private void menuItemAllUserSpecified_Click(object sender, System.EventArgs e)
		{
			SetCodingMenuCheck(AttributeCodingMethod.UserSpecified);
			SetLevelValueColumnWidth(AttributeCodingMethod.UserSpecified);

			int nCount = IProject.AttributeInfo.AttributeCount;
			for(int z=0; z<nCount; ++z)
			{
				bIsDirty |= IProject.AttributeInfo.SetAttributeCodingMethod(z, AttributeCodingMethod.UserSpecified);
				bEventOccurred = true;
				listViewAttributes.Items[z].SubItems[1].Text = 
					IProject.AttributeInfo.GetAttributeCodingMethod(z).ToDescription();

				groupBoxLevelInfo.Enabled = true;
				listViewLevelInfo.Visible = false;
				lblUserSpecifiedAtt.Visible = true;
			}
		}

		/// <summary>
		/// Applies Excluded coding to every attribute and disables the level group.
		/// </summary>
		private void menuItemAllExcluded_Click(object sender, System.EventArgs e)
		{
			SetCodingMenuCheck(AttributeCodingMethod.Excluded);
			SetLevelValueColumnWidth(AttributeCodingMethod.Excluded);

			int nCount = IProject.AttributeInfo.AttributeCount;
			for(int z=0; z<nCount; ++z)
			{
				bIsDirty |= IProject.AttributeInfo.SetAttributeCodingMethod(z, AttributeCodingMethod.Excluded);
				bEventOccurred = true;
				listViewAttributes.Items[z].SubItems[1].Text = 
					IProject.AttributeInfo.GetAttributeCodingMethod(z).ToDescription();

				groupBoxLevelInfo.Enabled = false;
				listViewLevelInfo.Enabled = false;
				listViewLevelInfo.Visible = true;
				lblUserSpecifiedAtt.Visible = false;
			}
		}

		#endregion

		#region DataFile

		/// <summary>
		/// Fires on every keystroke and on assignments from Load and the Browse button. Each time,
		/// the path is pushed into the project and the data buttons are re-enabled from the
		/// extender's check.
		/// </summary>
		private void textBoxDataFile_TextChanged(object sender, System.EventArgs e)
		{
			// update project...
			bIsDirty |= IProject.DataInfo.SetDataFile(textBoxDataFile.Text);
			bEventOccurred = true;

			// enable data buttons based on file-name validity...
			btBuildTaskFilter.Enabled = fileNameTextBoxExtender.IsValid(textBoxDataFile);
			// The summary button and both build-from-file menu items follow the same validity test
			// as btBuildTaskFilter.
			btDataStatistics.Enabled = fileNameTextBoxExtender.IsValid(textBoxDataFile);
			// The menu items copy the button's state, so the button must be updated first.
			menuItemBuildTaskList.Enabled = btBuildTaskFilter.Enabled;
			// settings...
			menuItemBuildAttributeTable.Enabled = btBuildTaskFilter.Enabled;
		}

		/// <summary>
		/// Shows an open-file dialog using the legacy choice-file filter, starting in the project's
		/// folder.
		/// </summary>
		private void btBrowseDataFile_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofdOpen;
			ofdOpen = new OpenFileDialog();
			ofdOpen.Filter = 
				BRASATEC.Data.CBC.LegacyChoiceFileReader.FileFilter;
			ofdOpen.InitialDirectory = IProject.GetProjectPath();
			ofdOpen.RestoreDirectory = true;

			// Assigning the chosen path to the text box raises textBoxDataFile_TextChanged, which
			// stores it in the project and updates the buttons.
			if (ofdOpen.ShowDialog() == DialogResult.OK)
			{
				textBoxDataFile.Text = ofdOpen.FileName;
			}
		}

		/// <summary>
		/// Edit &gt; View Data File shares the button's existence check and size warning.
		/// </summary>
		private void menuItemEditViewDataFile_Click(object sender, System.EventArgs e)
		{
			btOpenDataFile_Click(sender, e);
		}

		/// <summary>
		/// Opens the data file in a non-modal editor hosted in the same MDI parent. The file must
		/// exist, and files over the size limit need confirmation first.
		/// </summary>
		private void btOpenDataFile_Click(object sender, System.EventArgs e)
		{
			if (System.IO.File.Exists(textBoxDataFile.Text))
			{
				// Is the data file really big?
				System.IO.FileInfo fi;
				fi = new System.IO.FileInfo(textBoxDataFile.Text);
				// 20 MB here is 20 × 1024 × 1024 = 20,971,520 bytes. A file exactly that size
				// opens without a prompt.
				int iLimitSize = 20 * 1024 * 1024; // 20 MB
				if (fi.Length > iLimitSize)
				{
					DialogResult dr;
					dr = MessageBox.Show("The data file exceeds 20 MB in size.  While the data editor can open the file, you may experience decreased performance versus viewing it in a word processor program.  Would you like to continue?", 
						"Large Data File", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

					// stop now if they don't want to continue...
					if (dr == DialogResult.No) return;
				}

				this.Cursor = Cursors.WaitCursor;
				statusProject.SetMessage("Loading data file, please wait...");

				// Open a new FormFileEditor window
				FormFileEditor dlgFE;
				// The editor is given the text box path, not the project's stored data file,
				// although TextChanged keeps the two in step.
				dlgFE = new FormFileEditor();
				dlgFE.DataFile = textBoxDataFile.Text;
				dlgFE.DataFont = ((FormMain)MdiParent).GetDataEditorFont();
				// Sharing the MDI parent makes the editor a sibling of this project window rather
				// than a modal child.
				dlgFE.MdiParent = MdiParent;
				dlgFE.Show();

				statusProject.RestoreDefaultMessage();
				this.Cursor = Cursors.Default;
			}
			else
			{
				MessageBox.Show("The data file could not be found.  Please make sure you have specified the file correctly.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Builds a text summary of the data file and shows it in a non-modal report window. The
		/// existence check uses the text box path.
		/// </summary>
		private void btDataStatistics_Click(object sender, System.EventArgs e)
		{
			string sFileName;
			sFileName = textBoxDataFile.Text;
				
			if (System.IO.File.Exists(sFileName))
			{
				this.Cursor = Cursors.WaitCursor;
				statusProject.SetMessage("Summarizing data file, please wait...");

				// make a new editing window to display the report
				FormTextReport ftr = new FormTextReport();
				// The title and summary use the path stored in the project; TextChanged keeps it
				// equal to the text box.
				ftr.Title = string.Format("Summary of '{0}'", IProject.DataInfo.GetDataFile());
				ftr.TextReport = IProject.DataInfo.GetChoiceDataSummary(statusProject);
				ftr.DataFont = ((FormMain)MdiParent).GetDataEditorFont();
				ftr.MdiParent = this.MdiParent;
				ftr.Show();

				statusProject.RestoreDefaultMessage();
				this.Cursor = Cursors.Default;

			}
			else
			{
				MessageBox.Show("The data file could not be found.  Please make sure you have specified the file correctly.", "File Not Found");
			}
		}
		#endregion

		#region TaskList
		/// <summary>
		/// Enables the task commands and checks Random or Holdout to match the selected task's
		/// stored type. Other types leave both items unchecked.
		/// </summary>
		private void listViewTaskList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool bIsSelection;
			bIsSelection = listViewTaskList.SelectedIndices.Count > 0;

			menuItemRemoveTask.Enabled = bIsSelection;
			menuItemTaskType.Enabled = bIsSelection;

			if (bIsSelection)
			{
				int nIdx = listViewTaskList.SelectedIndices[0];
				// The row index is used as the task index in TaskListInfo, relying on rows staying
				// in project order.
				menuItemTaskTypeRandom.Checked = (IProject.TaskListInfo.GetTaskType(nIdx) == ChoiceTaskType.Random);
				menuItemTaskTypeFixed.Checked = (IProject.TaskListInfo.GetTaskType(nIdx) == ChoiceTaskType.Holdout);
			}
		}

		/// <summary>
		/// Same label rules as attributes and levels: null or blank input cancels the edit, and
		/// accepted labels are stored untrimmed.
		/// </summary>
		private void listViewTaskList_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			if (e.Label != null && e.Label.Trim() != null && e.Label.Trim().Length > 0)
			{
				bIsDirty |= IProject.TaskListInfo.SetTaskLabel(e.Item, e.Label);
				bEventOccurred = true;
			}
			else
				e.CancelEdit = true;
		}

		/// <summary>
		/// ItemCheck fires before the check box changes, so e.NewValue, not the item's Checked
		/// property, holds the state being set.
		/// </summary>
		private void listViewTaskList_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// update project...
			bIsDirty |= IProject.TaskListInfo.SetIncludeTask(e.Index, e.NewValue == CheckState.Checked);
			bEventOccurred = true;
		}

		/// <summary>
		/// Adds an included Random task to the project and a checked row to the list, keeping
		/// indices aligned.
		/// </summary>
		private void menuItemAddTask_Click(object sender, System.EventArgs e)
		{
			// The label counts existing rows plus one. For example, with 5 tasks the new one is
			// "Task6"; after removals this can repeat a label.
			string sLabel = string.Format("Task{0}", listViewTaskList.Items.Count+1);
			bIsDirty |= IProject.TaskListInfo.AddTask(sLabel, ChoiceTaskType.Random, true);
			bEventOccurred = true;
			ListViewItem i;
			i = new ListViewItem(new string[]{sLabel, ChoiceTaskType.Random.ToString()});
			i.Checked = true;

			listViewTaskList.Items.Add(i);
		}

		/// <summary>
		/// Asks for confirmation, then removes the selected task from the project and the list at
		/// the same index.
		/// </summary>
		private void menuItemRemoveTask_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(
				"Are you sure you want to remove the selected task?", 
				"Remove Task", 
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.No) return;

			// remove from project
			int nIdx = listViewTaskList.SelectedIndices[0];
			// The project is updated first, before the row removal can fire selection handlers
			// that read the project by index.
			bIsDirty |= IProject.TaskListInfo.RemoveTask(nIdx);
			bEventOccurred = true;

			// remove from list
			listViewTaskList.Items.RemoveAt(nIdx);
		}

		/// <summary>
		/// Marks the selected task as Random in the project and the list. Its inclusion is left
		/// unchanged.
		/// </summary>
		private void menuItemTaskTypeRandom_Click(object sender, System.EventArgs e)
		{
			menuItemTaskTypeRandom.Checked = true;
			menuItemTaskTypeFixed.Checked = false;

			// Reads the selection unguarded, relying on the Change Task Type menu being disabled
			// when no task is selected.
			int nIdx = listViewTaskList.SelectedIndices[0];
			bIsDirty |= IProject.TaskListInfo.SetTaskType(nIdx, ChoiceTaskType.Random);
			bEventOccurred = true;
			listViewTaskList.Items[nIdx].SubItems[1].Text = ChoiceTaskType.Random.ToString();
		}

		/// <summary>
		/// Marks the selected task as Holdout, then offers to exclude it from analysis. Answering
		/// No keeps its current inclusion.
		/// </summary>
		private void menuItemTaskTypeFixed_Click(object sender, System.EventArgs e)
		{
			menuItemTaskTypeRandom.Checked = false;
			menuItemTaskTypeFixed.Checked = true;

			int nIdx = listViewTaskList.SelectedIndices[0];
			bIsDirty |= IProject.TaskListInfo.SetTaskType(nIdx, ChoiceTaskType.Holdout);
			bEventOccurred = true;
			// The row text is the literal "Holdout", while other paths display ChoiceTaskType
			// values through ToString.
			listViewTaskList.Items[nIdx].SubItems[1].Text = "Holdout";

			// The type change is already stored by this point, so answering No only skips the
			// exclusion.
			if (MessageBox.Show(
				"Holdout tasks are generally not included in analysis.  Do you want it to be unchecked?", 
				"Holdout Task Included", 
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.No) return;

			// Setting Checked below raises listViewTaskList_ItemCheck, which repeats this project
			// call with the same value.
			bIsDirty |= IProject.TaskListInfo.SetIncludeTask(nIdx, false);
			bEventOccurred = true;
			listViewTaskList.Items[nIdx].Checked = false;
		}

		/// <summary>
		/// Replaces the task list with one read from the data file. It asks first only when rows
		/// exist, then rebuilds every row from the project in index order.
		/// </summary>
		private void btBuildTaskFilter_Click(object sender, System.EventArgs e)
		{
			// check for existing tasks...
			if (listViewTaskList.Items.Count > 0 && MessageBox.Show(
				"There are tasks currently in the list.  This will replace the existing tasks, task labels and other settings.  Do you want to continue?", 
				"Replace list?", 
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.No) return;

			statusProject.SetMessage("Reading task information from data file, please wait...");
			this.Cursor = Cursors.WaitCursor;

			// insert tasks...
			bIsDirty |= IProject.TaskListInfo.BuildTaskListFromDataFile();
			// The build call's return value is ORed into the dirty flag, so a build that reports
			// no change leaves the flag as it was.
			bEventOccurred = true;
			// Clearing first keeps list indices equal to project task indices after the rebuild.
			listViewTaskList.Items.Clear();

			// populate...
			int nCount, i;
			nCount = IProject.TaskListInfo.GetTaskCount();
			for(i=0; i<nCount; ++i) 
			{
				ListViewItem l;
				l = new ListViewItem(
					new string[]{IProject.TaskListInfo.GetTaskLabel(i),
									IProject.TaskListInfo.GetTaskType(i).ToString()});
				// Check state is set before the row joins the list, so it shows the project's
				// inclusion setting.
				l.Checked = IProject.TaskListInfo.GetIncludeTask(i);

				listViewTaskList.Items.Add(l);
			}

			// close preload...
			this.Cursor = Cursors.Default;
			statusProject.RestoreDefaultMessage();
		}
		#endregion

		/// <summary>
		/// The context-menu item shares the button's confirmation and rebuild path.
		/// </summary>
		private void menuItemBuildTaskList_Click(object sender, System.EventArgs e)
		{
			btBuildTaskFilter_Click(sender, e);
		}

		/// <summary>
		/// KeyPreview is on, so F1 reaches the form even while a child control has focus.
		/// </summary>
		private void FormProject_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				// The help topic key is the selected tab's Name; for example, on the data tab it
				// is "tabPageData".
				CBCHBApplication.ShowHelpTopic(tabcontrolProject.SelectedTab.Name);
				e.Handled = true;
			}
		}
		#endregion
	};
}
