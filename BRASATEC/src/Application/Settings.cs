using System;

namespace BRASATEC.Application
{
	/// <summary>
	/// A project setting: its value with the default and, for numbers, the allowed range. Only the
	/// value is written to a project file; the default and range come from the declaring class.
	/// </summary>
	public abstract class Setting<T> where T : IComparable<T>
	{
		protected Setting()
		{
		}

		protected Setting(T tDefault, T tMin, T tMax)
		{
			Value = this.tDefault = tDefault;
			this.tMin = tMin;
			this.tMax = tMax;
		}

		private T tDefault, tMin, tMax;

		public T Value { get; set; }
		public T Default { get { return tDefault; } }
		public T Min { get { return tMin; } }
		public T Max { get { return tMax; } }

		public virtual bool IsValid
		{
			get { return Value.CompareTo(Min) >= 0 && Value.CompareTo(Max) <= 0; }
		}
	}

	public class IntegerSetting : Setting<int>
	{
		public IntegerSetting() { }
		public IntegerSetting(int iDefault, int iMin, int iMax) : base(iDefault, iMin, iMax) { }

		public static implicit operator int(IntegerSetting setting)
		{
			return setting.Value;
		}
	}

	public class DoubleSetting : Setting<double>
	{
		public DoubleSetting() { }
		public DoubleSetting(double dDefault, double dMin, double dMax) : base(dDefault, dMin, dMax) { }

		public static implicit operator double(DoubleSetting setting)
		{
			return setting.Value;
		}
	}

	public class BooleanSetting : Setting<bool>
	{
		public BooleanSetting() { }
		public BooleanSetting(bool bDefault) : base(bDefault, false, true) { }

		public static implicit operator bool(BooleanSetting setting)
		{
			return setting.Value;
		}
	}
}
