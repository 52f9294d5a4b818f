using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace CBCHB.Tests
{
	/// <summary>
	/// Answers the modal windows that open while a test drives the program's forms. Each new
	/// window goes to the next answer when that answer is for its kind of window; any other is
	/// dismissed: a message box with No, when it has that button, or else closed. The text of every
	/// window (a message box's message) is kept.
	/// </summary>
	class ModalAnswers : IDisposable
	{
		public class Answer
		{
			public Func<Form, bool> Fits;
			public Action<Form> Act;
		}

		private Timer timer = new Timer { Interval = 50 };
		private Queue<Answer> answers;
		private HashSet<Form> seen = new HashSet<Form>();
		private Dictionary<Form, DateTime> answered = new Dictionary<Form, DateTime>();
		public List<string> Texts = new List<string>();
		public List<Exception> Errors = new List<Exception>();

		public ModalAnswers(params Answer[] answers)
		{
			this.answers = new Queue<Answer>(answers);
			timer.Tick += Tick;
			timer.Start();
		}

		public static Answer For<T>(Action<T> act) where T : Form
		{
			return new Answer { Fits = f => f is T, Act = f => act((T)f) };
		}

		public static Answer Message(DialogResult result)
		{
			return new Answer { Fits = UI.IsMessageBox, Act = f => UI.Press(f, result) };
		}

		public bool AllAnswered { get { return answers.Count == 0; } }

		private void Tick(object sender, EventArgs e)
		{
			// A dialog shown again is a new window to answer; one its answer left open fails the test.
			seen.RemoveWhere(f => f.IsDisposed || !f.Visible);
			foreach (Form form in answered.Keys.Where(f => seen.Contains(f) && DateTime.Now - answered[f] > TimeSpan.FromSeconds(10)).ToList())
			{
				Errors.Add(new Exception(string.Format("The window '{0}' stayed open after its answer; the messages were: {1}", UI.TextOf(form), string.Join(" | ", Texts))));
				answered.Remove(form);
				form.Close();
			}
			foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !seen.Contains(f)).ToList())
			{
				seen.Add(form);
				answered[form] = DateTime.Now;
				Texts.Add(UI.TextOf(form));
				Action<Form> act = answers.Count > 0 && answers.Peek().Fits(form) ? answers.Dequeue().Act : Dismiss;
				form.BeginInvoke((Action)(() =>
				{
					try { act(form); }
					catch (Exception ex) { Errors.Add(ex); form.Close(); }
				}));
			}
		}

		private static void Dismiss(Form form)
		{
			Button no = UI.Button(form, DialogResult.No);
			if (UI.IsMessageBox(form) && no != null)
				no.PerformClick();
			else
				form.Close();
		}

		/// <summary>
		/// An answer that failed fails the test.
		/// </summary>
		public void Dispose()
		{
			timer.Dispose();
			if (Errors.Count > 0)
				throw new Exception("A modal window's answer failed.", Errors[0]);
		}
	}

	static class UI
	{
		/// <summary>
		/// A message box's message, or a window's title.
		/// </summary>
		public static string TextOf(Form form)
		{
			FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			return text != null ? (string)text.GetValue(form) : form.Text;
		}

		/// <summary>
		/// Presses the button named for this result (message boxes set their result on click), or
		/// else the one that gives it.
		/// </summary>
		public static void Press(Form form, DialogResult result)
		{
			Button(form, result).PerformClick();
		}

		public static Button Button(Form form, DialogResult result)
		{
			Button[] buttons = AllControls(form).OfType<Button>().ToArray();
			return buttons.FirstOrDefault(b => b.Text.Replace("&", "") == result.ToString()) ?? buttons.FirstOrDefault(b => b.DialogResult == result);
		}

		public static bool IsMessageBox(Form form)
		{
			return form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance) != null;
		}

		public static IEnumerable<Control> AllControls(Control control)
		{
			foreach (Control child in control.Controls)
			{
				yield return child;
				foreach (Control grandchild in AllControls(child))
					yield return grandchild;
			}
		}

		/// <summary>
		/// Types a path into an open or save dialog and presses its Open or Save button.
		/// </summary>
		public static void ChooseFile(Form dialog, string strFile, string strButton)
		{
			AllControls(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("(")).Text = strFile;
			AllControls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == strButton).PerformClick();
		}

		public static T Field<T>(object owner, string strName)
		{
			return (T)owner.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		/// <summary>
		/// Runs one of a form's event handlers, as a click on its control would.
		/// </summary>
		public static void Handle(object owner, string strHandler)
		{
			owner.GetType().GetMethod(strHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, EventArgs.Empty });
		}

		public static void Click(object owner, string strMenuItem)
		{
			Field<MenuItem>(owner, strMenuItem).PerformClick();
		}
	}
}
