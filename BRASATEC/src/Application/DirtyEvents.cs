using System;

namespace BRASATEC.Application
{
	/// <summary>
	/// Tells listeners whether the sender has become dirty (changed since the last save) or clean.
	/// </summary>
	public class DirtyEventArgs : EventArgs
	{
		public static readonly DirtyEventArgs Dirty = new DirtyEventArgs(true);
		public static readonly DirtyEventArgs NotDirty = new DirtyEventArgs(false);

		public DirtyEventArgs(bool bIsDirty)
		{
			IsDirty = bIsDirty;
		}

		public bool IsDirty { get; private set; }
	}

	public delegate void DirtyEventHandler(object sender, DirtyEventArgs e);

	public interface ISupportDirtyEvents
	{
		event DirtyEventHandler DirtyChanged;
		bool IsDirty { get; }
		void SetDirty();
		void ClearDirty();
	}
}

namespace BRASATEC.Application
{
	/// <summary>
	/// A project section that reports its changes: SetDirty raises DirtyChanged on every call.
	/// </summary>
	public abstract class DirtyEventSource : ISupportDirtyEvents
	{
		public event DirtyEventHandler DirtyChanged;

		[System.Xml.Serialization.XmlIgnore]
		public bool IsDirty { get; private set; }

		public void SetDirty()
		{
			IsDirty = true;
			if (DirtyChanged != null) DirtyChanged(this, DirtyEventArgs.Dirty);
		}

		public void ClearDirty()
		{
			IsDirty = false;
			if (DirtyChanged != null) DirtyChanged(this, DirtyEventArgs.NotDirty);
		}
	}
}
