/*
 * A Windows Forms editor window for one plain text file, meant to run as an MDI child of FormMain.
 * The DataFile path must be set before the form loads, because Load reads the file from that path
 * and Save writes back to it. Text edits set a shared unsaved-changes flag, which load and a
 * successful save clear. A timer reads that flag to mark the title, updates the Undo, Redo and
 * Paste items, and asks the parent to re-merge menus. Closing reads the same flag to offer a save.
 */
namespace CBCHBWin
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;

	public class FormFileEditor : Form
	{
		/// <summary>
		/// The one path shared by loading, saving, the window title and the close prompt.
		/// </summary>
		private string strDataFile = "";
		private RichTextBox richTextBoxDataFile;
		private MainMenu mainMenuFileEditor;
		private MenuItem menuItemFile;
		private MenuItem menuItemEdit;
		private MenuItem menuItemEditUndo;
		private MenuItem menuItemEditRedo;
		private MenuItem menuItemEditCut;
		private MenuItem menuItemEditCopy;
		private MenuItem menuItemEditPaste;
		private MenuItem menuItemFileSave;
		private MenuItem menuItemFileClose;
		private MenuItem menuItemEditSep1;
		private MenuItem menuItemEditSep2;
		private Timer timerUpdate;

		/// <summary>
		/// Set by every TextChanged event; read by the timer for the title mark and by Closing for
		/// the save prompt.
		/// </summary>
		private Boolean bNeedsSave;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		public FormFileEditor()
		{
			// Windows.Forms Form Designer support
			this.InitializeComponent();
		}

		/// <summary>
		/// The timer was created in components, so disposing components also disposes the timer.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// Properties
		public string DataFile
		{
			set 
			{ 
				// The trimmed path is used as the window title, for loading and for saving.
				this.strDataFile = value.Trim();
			}
		}

		public Font DataFont
		{
			set 
			{
				// The old flag is restored so that a font change alone never leaves the file
				// marked as changed.
				Boolean bOldNeedsSave = this.bNeedsSave;
				richTextBoxDataFile.Font = value; 
				this.bNeedsSave = bOldNeedsSave;
			}
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = 
				new System.Resources.ResourceManager(typeof(FormFileEditor));
			this.richTextBoxDataFile = new System.Windows.Forms.RichTextBox();
			this.mainMenuFileEditor = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemFileSave = new System.Windows.Forms.MenuItem();
			this.menuItemFileClose = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemEditUndo = new System.Windows.Forms.MenuItem();
			this.menuItemEditRedo = new System.Windows.Forms.MenuItem();
			this.menuItemEditSep1 = new System.Windows.Forms.MenuItem();
			this.menuItemEditCut = new System.Windows.Forms.MenuItem();
			this.menuItemEditCopy = new System.Windows.Forms.MenuItem();
			this.menuItemEditPaste = new System.Windows.Forms.MenuItem();
			this.menuItemEditSep2 = new System.Windows.Forms.MenuItem();
			this.timerUpdate = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			
			// FormFileEditor
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(592, 366);
			this.Controls.Add(this.richTextBoxDataFile);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenuFileEditor;
			this.Name = "FormFileEditor";
			this.ShowInTaskbar = false;
			this.Text = "File Editor";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormFileEditor_Closing);
			this.Load += new System.EventHandler(this.FormFileEditor_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormFileEditor_KeyUp);

			// richTextBoxDataFile
			this.richTextBoxDataFile.Dock = DockStyle.Fill;
			this.richTextBoxDataFile.Location = new System.Drawing.Point(0, 0);
			this.richTextBoxDataFile.Name = "richTextBoxDataFile";
			this.richTextBoxDataFile.Size = new System.Drawing.Size(592, 366);
			this.richTextBoxDataFile.Font = new System.Drawing.Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.richTextBoxDataFile.TabIndex = 0;
			this.richTextBoxDataFile.Text = "";
			this.richTextBoxDataFile.TextChanged += new EventHandler(this.richTextBoxDataFile_TextChanged);

			//
			// mainMenuFileEditor
			//
			this.mainMenuFileEditor.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
													this.menuItemFile,
													this.menuItemEdit});
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
													this.menuItemFileSave,
													this.menuItemFileClose});
			this.menuItemFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItemFile.Text = "&File";
			this.menuItemFileSave.Index = 0;
			this.menuItemFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.menuItemFileSave.Text = "&Save";
			this.menuItemFileSave.MergeOrder = 1;
			this.menuItemFileSave.Click += new System.EventHandler(this.menuItemFileSave_Click);
			this.menuItemFileClose.Index = 1;
			this.menuItemFileClose.Text = "&Close";
			this.menuItemFileClose.MergeOrder = 1;
			this.menuItemFileClose.Click += new System.EventHandler(this.menuItemFileClose_Click);
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.MergeOrder = 1;
			this.menuItemEdit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItemEdit.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
													this.menuItemEditUndo,
													this.menuItemEditRedo,
													this.menuItemEditSep1,
													this.menuItemEditCut,
													this.menuItemEditCopy,
													this.menuItemEditPaste,
													this.menuItemEditSep2});
			this.menuItemEdit.Text = "&Edit";
			this.menuItemEditUndo.Index = 0;
			this.menuItemEditUndo.Text = "&Undo";
			this.menuItemEditUndo.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			this.menuItemEditUndo.Click += new System.EventHandler(this.menuItemEditUndo_Click);
			this.menuItemEditRedo.Index = 1;
			this.menuItemEditRedo.Text = "&Redo";
			this.menuItemEditRedo.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			this.menuItemEditRedo.Click += new System.EventHandler(this.menuItemEditRedo_Click);
			this.menuItemEditSep1.Index = 2;
			this.menuItemEditSep1.Text = "-";
			this.menuItemEditCut.Index = 3;
			this.menuItemEditCut.Text = "Cu&t";
			this.menuItemEditCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.menuItemEditCut.Click += new System.EventHandler(this.menuItemEditCut_Click);
			this.menuItemEditCopy.Index = 4;
			this.menuItemEditCopy.Text = "&Copy";
			this.menuItemEditCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menuItemEditCopy.Click += new System.EventHandler(this.menuItemEditCopy_Click);
			this.menuItemEditPaste.Index = 5;
			this.menuItemEditPaste.Text = "&Paste";
			this.menuItemEditPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.menuItemEditPaste.Click += new System.EventHandler(this.menuItemEditPaste_Click);
			this.menuItemEditSep2.Index = 6;
			this.menuItemEditSep2.Text = "-";

			//
			// timerUpdate
			//
			this.timerUpdate.Enabled = true;
			this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);

			this.ResumeLayout(false);
		}

		private void FormFileEditor_Load(Object sender, System.EventArgs e)
		{
			if ( System.IO.File.Exists(this.strDataFile) )
			{
				this.Cursor = Cursors.WaitCursor;
				this.richTextBoxDataFile.LoadFile(this.strDataFile, RichTextBoxStreamType.PlainText);
				// Loading replaces the text and raises TextChanged, so the flag is cleared
				// afterwards. If the file does not exist, the editor starts empty.
				this.bNeedsSave = false;
				this.Cursor = Cursors.Default;
			}
		}

		private void FormFileEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if ( this.bNeedsSave )
			{
				// Yes saves, Cancel keeps the form open, and No lets the close go ahead with the
				// changes discarded.
				DialogResult saveDialog = 
					MessageBox.Show( 
					string.Format("The file '{0}' has changed.  Would you like to save your changes?", this.strDataFile), 
					"Save Data File",
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question);
				if ( saveDialog == DialogResult.Yes)
				{
					try
					{
						// A save that throws is reported here, and the close is cancelled so the
						// unsaved text stays open.
						this.menuItemFileSave_Click(this, System.EventArgs.Empty);
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.Message, exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						e.Cancel = true;
					}
				}
				else if ( saveDialog == DialogResult.Cancel )
				{
					e.Cancel = true;
				}
			}
		}

		private void richTextBoxDataFile_TextChanged(Object sender, System.EventArgs e)
		{
			this.bNeedsSave = true;
		}

		/// <summary>
		/// Polled on every tick at the default interval, because the title, undo, redo and paste
		/// state are not refreshed by any edit handler.
		/// </summary>
		private void timerUpdate_Tick(Object sender, System.EventArgs e)
		{
			// For example, a file notes.txt with unsaved edits gets the title "notes.txt *".
			String strText = this.strDataFile;

			if ( bNeedsSave )
			{
				strText += " *";
			}

			this.Text = strText;
			bool bCanRedo = this.richTextBoxDataFile.CanRedo;
			bool bCanUndo = this.richTextBoxDataFile.CanUndo;
			bool bCanPaste = this.richTextBoxDataFile.CanPaste(DataFormats.GetFormat(DataFormats.Text));
			// The menu bar shows merged copies of these items, so they are merged again on a change.
			if (this.menuItemEditRedo.Enabled != bCanRedo
				|| this.menuItemEditUndo.Enabled != bCanUndo
				|| this.menuItemEditPaste.Enabled != bCanPaste)
			{
				// This runs only when one of the three states has changed, so the parent is not
				// asked to re-merge menus on every tick. The cast requires MdiParent to be a
				// FormMain.
				this.menuItemEditRedo.Enabled = bCanRedo;
				this.menuItemEditUndo.Enabled = bCanUndo;
				this.menuItemEditPaste.Enabled = bCanPaste;
				((FormMain)MdiParent).UpdateMergedMenus();
			}
		}

		private void menuItemFileSave_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			// There is no catch, so a failed SaveFile throws to the caller; Closing catches it,
			// shows the message and cancels the close.
			try
			{
				// Writes the whole text box as plain text to strDataFile, replacing what the file
				// held.
				this.richTextBoxDataFile.SaveFile(this.strDataFile, RichTextBoxStreamType.PlainText);
				// The flag is cleared only after SaveFile returns, so a save that throws leaves the
				// file marked as changed.
				bNeedsSave = false;
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void menuItemFileClose_Click(object sender, System.EventArgs e)
		{
			// Close raises the Closing event, so the unsaved-changes prompt also applies here.
			this.Close();
		}

		private void menuItemEditUndo_Click(object sender, System.EventArgs e)
		{
			this.richTextBoxDataFile.Undo();
		}

		private void menuItemEditRedo_Click(object sender, System.EventArgs e)
		{
			this.richTextBoxDataFile.Redo();
		}

		private void menuItemEditCut_Click(object sender, System.EventArgs e)
		{
			this.richTextBoxDataFile.Cut();
		}

		private void menuItemEditCopy_Click(object sender, System.EventArgs e)
		{
			this.richTextBoxDataFile.Copy();
		}

		private void menuItemEditPaste_Click(object sender, System.EventArgs e)
		{
			// Pasting only the Text format matches the CanPaste check in the timer, which enables
			// this item.
			this.richTextBoxDataFile.Paste(DataFormats.GetFormat(DataFormats.Text));
		}

		private void FormFileEditor_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview lets F1 reach the form even while the text box has focus.
			if (e.KeyCode == Keys.F1)
			{
				CBCHBApplication.ShowHelpTopic("AppendixCCHOandCHSForm");
				// Marks F1 as handled once the help topic has been shown.
				e.Handled = true;
			}
		}

	}
}
