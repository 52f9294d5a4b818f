/*
 * Gives text boxes number and file-name checks, and gives the project window a status bar with
 * progress and cancel. Each extender keeps one settings object per text box in a dictionary. The
 * first access for a box creates that object and hooks the box's events once, and the handlers
 * read the object on every keystroke or text change. The status bar's progress and Cancel only
 * appear if EnableVisualProgress and EnableCancel are set before Begin, which reads them.
 * CheckForCancel then reports a click on Cancel while the work runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Forms.Controls;

namespace CBCHBWin.CBCHBCommon
{
	public class CtrlListViewEx : ListView
	{
	}

	/// <summary>
	/// Keeps text boxes to numbers: it filters the keys they take and shows text outside the
	/// allowed range in the error colour.
	/// </summary>
	public class NumericTextBoxExtender : Component
	{
		/// <summary>
		/// Copies the box's ForeColor as TextColor when it is first created; the handlers read
		/// these fields live, so changing them later takes effect without re-hooking.
		/// </summary>
		public class NumericSettings
		{
			/// <summary>
			/// Only the key filter checks this; recolouring on text change runs whether or not it
			/// is set.
			/// </summary>
			public bool Enabled = true;
			public bool AllowDecimal { get; set; }
			public bool AllowNegative { get; set; }
			public double Default { get; set; }
			public double Min { get; set; }
			public double Max { get; set; }
			public Color ErrorColor = Color.Red;
			public Color TextColor = SystemColors.WindowText;
		}

		/// <summary>
		/// One entry for each box ever passed to the indexer, a setter or IsValid; nothing here
		/// removes entries.
		/// </summary>
		private Dictionary<TextBox, NumericSettings> dicSettings = new Dictionary<TextBox, NumericSettings>();

		public NumericTextBoxExtender(IContainer container)
		{
			// Adding to the form's container ties this component's disposal to the form's
			// components.
			container.Add(this);
		}

		/// <summary>
		/// The first call for a box creates its settings and attaches both handlers; later calls
		/// return the same object, so each box is hooked only once.
		/// </summary>
		public NumericSettings this[TextBox box]
		{
			get
			{
				NumericSettings settings;
				if (!dicSettings.TryGetValue(box, out settings))
				{
					dicSettings[box] = settings = new NumericSettings { TextColor = box.ForeColor };
					// Setting Handled drops the keystroke; while Enabled is false every key gets
					// through.
					box.KeyPress += (s, e) => e.Handled = settings.Enabled && !NumberText.IsKeyAllowed(e.KeyChar, settings.AllowDecimal, settings.AllowNegative);
					// Valid text gets the colour captured on first access; out-of-range or
					// non-numeric text gets ErrorColor.
					box.TextChanged += (s, e) => box.ForeColor = IsValid(box) ? settings.TextColor : settings.ErrorColor;
				}
				return settings;
			}
		}

		/// <summary>
		/// Each setter goes through the indexer, so any setter registers the box and hooks its
		/// events.
		/// </summary>
		public void SetEnabled(TextBox box, bool bEnabled) { this[box].Enabled = bEnabled; }
		public void SetAllowDecimal(TextBox box, bool bAllow) { this[box].AllowDecimal = bAllow; }
		public void SetAllowNegative(TextBox box, bool bAllow) { this[box].AllowNegative = bAllow; }
		public void SetDefault(TextBox box, double dValue) { this[box].Default = dValue; }
		public void SetMin(TextBox box, double dValue) { this[box].Min = dValue; }
		public void SetMax(TextBox box, double dValue) { this[box].Max = dValue; }
		public void SetErrorColor(TextBox box, Color color) { this[box].ErrorColor = color; }

		public bool IsValid(TextBox box)
		{
			NumericSettings settings = this[box];
			return NumberText.IsValid(box.Text, settings.AllowDecimal, settings.AllowNegative, settings.Min, settings.Max);
		}
	}

	/// <summary>
	/// Checks that text boxes name an existing file with one of the allowed extensions, and shows
	/// any other text in the error colour.
	/// </summary>
	public class FileNameTextBoxExtender : Component
	{
		/// <summary>
		/// Enabled starts false here, and while it is false the box keeps its own text colour
		/// whatever it holds.
		/// </summary>
		private class FileNameSettings
		{
			public bool Enabled;
			public Color ErrorColor = Color.Red;
			public Color TextColor;
			public string[] Extensions = new string[0];
		}

		private Dictionary<TextBox, FileNameSettings> dicSettings = new Dictionary<TextBox, FileNameSettings>();

		public FileNameTextBoxExtender(IContainer container)
		{
			container.Add(this);
		}

		private FileNameSettings Settings(TextBox box)
		{
			FileNameSettings settings;
			if (!dicSettings.TryGetValue(box, out settings))
			{
				dicSettings[box] = settings = new FileNameSettings { TextColor = box.ForeColor };
				// Runs on every edit, so File.Exists hits the disk once per keystroke.
				box.TextChanged += (s, e) => box.ForeColor = !settings.Enabled || IsValid(box) ? settings.TextColor : settings.ErrorColor;
			}
			return settings;
		}

		public void SetEnabled(TextBox box, bool bEnabled) { Settings(box).Enabled = bEnabled; }
		public void SetErrorColor(TextBox box, Color color) { Settings(box).ErrorColor = color; }

		/// <summary>
		/// The allowed extensions, separated by semicolons, e.g. ".cho; .chs"; none allows any.
		/// </summary>
		public void SetExtensions(TextBox box, string strExtensions)
		{
			// ".cho; .chs" gives [".cho", ".chs"]; blank pieces are dropped, so ";;" gives an
			// empty list, which allows any extension.
			Settings(box).Extensions = strExtensions.Split(';').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
		}

		public bool IsValid(TextBox box)
		{
			// Trimmed text that is empty is invalid before the disk is checked.
			string strFile = box.Text.Trim();
			string[] extensions = Settings(box).Extensions;
			// Path.GetExtension keeps the leading dot and the compare ignores case, so ".CHO"
			// matches ".cho" but "cho" matches nothing.
			return strFile.Length > 0 && File.Exists(strFile)
				&& (extensions.Length == 0 || extensions.Any(x => string.Compare(Path.GetExtension(strFile), x, true) == 0));
		}
	}

	/// <summary>
	/// The project window's status bar: a message, a progress bar while work runs, and a Cancel
	/// button while that work may be cancelled.
	/// </summary>
	public class StatusStripEx : StatusStrip, IStatus, IProgressMeter
	{
		private ToolStripStatusLabel label = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
		private ToolStripProgressBar progress = new ToolStripProgressBar { Visible = false };
		private ToolStripButton btCancel = new ToolStripButton("Cancel") { Visible = false };
		private string strDefaultMessage = string.Empty;
		/// <summary>
		/// bVisualProgress and bCancelEnabled are only read by Begin; bCancelled is set by the
		/// button and cleared by Begin.
		/// </summary>
		private bool bCancelEnabled, bCancelled, bVisualProgress;

		public StatusStripEx()
		{
			// The click only sets a flag; running work sees it through CheckForCancel.
			btCancel.Click += (s, e) => bCancelled = true;
			Items.AddRange(new ToolStripItem[] { label, progress, btCancel });
		}

		/// <summary>
		/// Setting the default also shows it at once.
		/// </summary>
		public string DefaultMessage { get { return strDefaultMessage; } set { strDefaultMessage = value; label.Text = value; } }
		public int ProgressValue { get { return progress.Value; } set { progress.Value = value; } }
		public bool ShowProgress { get { return progress.Visible; } set { progress.Visible = value; } }

		public void SetDefaultMessage(string strMessage) { DefaultMessage = strMessage; }
		/// <summary>
		/// Refresh repaints immediately, so the message shows even while the UI thread is busy with
		/// the work.
		/// </summary>
		public void SetMessage(string strMessage) { label.Text = strMessage; Refresh(); }
		public void RestoreDefaultMessage() { label.Text = strDefaultMessage; }

		public void EnableVisualProgress(bool bEnable) { bVisualProgress = bEnable; }
		/// <summary>
		/// Always reports success.
		/// </summary>
		public bool EnableCancel(bool bEnable) { bCancelEnabled = bEnable; return true; }
		public void SetParameters(int iMin, int iMax) { SetParameters(iMin, iMax, 1); }
		public void SetParameters(int iMin, int iMax, int iStep) { progress.Minimum = iMin; progress.Maximum = iMax; progress.Step = iStep; }
		/// <summary>
		/// Clamped into range, since ProgressBar.Value throws outside Minimum..Maximum: with
		/// 0..100, 150 shows 100 and -5 shows 0.
		/// </summary>
		public void SetPosition(int iPosition) { progress.Value = Math.Max(progress.Minimum, Math.Min(progress.Maximum, iPosition)); }
		public void SetPosition(int iPosition, string strMessage) { SetPosition(iPosition); SetMessage(strMessage); }
		public void IncrementPosition() { progress.PerformStep(); }
		public void IncrementPosition(string strMessage) { IncrementPosition(); SetMessage(strMessage); }

		/// <summary>
		/// Call after EnableVisualProgress and EnableCancel; earlier cancels are forgotten here.
		/// </summary>
		public void Begin()
		{
			bCancelled = false;
			ShowProgress = bVisualProgress;
			btCancel.Visible = bCancelEnabled;
			Refresh();
		}

		/// <summary>
		/// Leaves the message and the cancelled flag as they are.
		/// </summary>
		public void End()
		{
			ShowProgress = false;
			btCancel.Visible = false;
		}

		/// <summary>
		/// Lets the window handle a click on Cancel, then tells whether it came.
		/// </summary>
		public bool CheckForCancel()
		{
			// Pumping window messages lets a pending click on Cancel run its handler before the
			// flag is read; otherwise a busy UI thread would never see it.
			if (btCancel.Visible)
				Application.DoEvents();
			return bCancelled;
		}
	}
}
