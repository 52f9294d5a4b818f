/*
 * Holds the project's estimation constraints as one list of three kinds. XmlInclude lets that list
 * be written to and read from a project file with each item keeping its concrete type. The
 * ICBCConstraintInfo methods turn the 0-based indexes the lists use into the 1-based numbers
 * stored, and back again. Adding or removing a constraint marks the section dirty. No range or
 * duplicate check is made here, and QueryErrors leaves the checks against the attribute table to
 * the project.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.Data.CBC
{
	/// <summary>
	/// Each value matches one class through its Type override: Level is LevelConstraint, Linear is
	/// LinearZeroConstraint, and Linears is TwoLinearsConstraint.
	/// </summary>
	public enum ConstraintType
	{
		Level,
		Linear,
		Linears
	}

	/// <summary>
	/// The numeric value goes to the estimation engine as it is.
	/// </summary>
	public enum ConstraintComparator
	{
		/// <summary>
		/// As plain enum members these are 0 and 1, so reordering them changes what the engine
		/// receives.
		/// </summary>
		LessThan,
		GreaterThan
	}

	/// <summary>
	/// Attribute and level numbers are 0-based here, as the lists that show them; the constraints
	/// store them 1-based.
	/// </summary>
	public interface ICBCConstraintInfo
	{
		int GetConstraintCount();
		ConstraintType GetConstraintType(int iIdx);
		/// <summary>
		/// Each getter casts to its own class, so calling the wrong one for a constraint throws
		/// InvalidCastException. Check GetConstraintType first.
		/// </summary>
		void GetLevelConstraint(int iIdx, ref int iAttribute, ref int iLevel1, ref int iLevel2);
		void GetLinearZeroConstraint(int iIdx, ref int iAttribute, ref ConstraintComparator comparator);
		void GetTwoLinearsConstraint(int iIdx, ref int iAttribute1, ref ConstraintComparator comparator, ref int iAttribute2);
		bool AddLevelConstraint(int iAttribute, int iLevel1, int iLevel2);
		bool AddLinearZeroConstraint(int iAttribute, ConstraintComparator comparator);
		bool AddTwoLinearsConstraint(int iAttribute1, ConstraintComparator comparator, int iAttribute2);
		bool RemoveConstraint(int iIdx);
	}

	/// <summary>
	/// Without these attributes XmlSerializer could not write the derived types found in the
	/// Constraints array. A new constraint kind needs its own XmlInclude.
	/// </summary>
	[XmlInclude(typeof(LevelConstraint))]
	[XmlInclude(typeof(LinearZeroConstraint))]
	[XmlInclude(typeof(TwoLinearsConstraint))]
	public abstract class Constraint
	{
		/// <summary>
		/// Type has only a getter, so XmlSerializer does not write it; the element's type recorded
		/// through XmlInclude restores it.
		/// </summary>
		public abstract ConstraintType Type { get; }
	}

	/// <summary>
	/// Level1 of the attribute is preferred to Level2 (1-based numbers).
	/// </summary>
	public class LevelConstraint : Constraint
	{
		public override ConstraintType Type { get { return ConstraintType.Level; } }
		public int Attribute { get; set; }
		public int Level1 { get; set; }
		public int Level2 { get; set; }
	}

	/// <summary>
	/// The linear attribute's coefficient is greater or less than zero.
	/// </summary>
	public class LinearZeroConstraint : Constraint
	{
		public override ConstraintType Type { get { return ConstraintType.Linear; } }
		public int Attribute { get; set; }
		public ConstraintComparator Comparator { get; set; }
	}

	/// <summary>
	/// Attribute1's linear coefficient is greater or less than Attribute2's.
	/// </summary>
	public class TwoLinearsConstraint : Constraint
	{
		public override ConstraintType Type { get { return ConstraintType.Linears; } }
		public int Attribute1 { get; set; }
		public ConstraintComparator Comparator { get; set; }
		public int Attribute2 { get; set; }
	}

	public class ConstraintInfo : DirtyEventSource, ICBCConstraintInfo, ISupportErrorQueries
	{
		private List<Constraint> lstConstraints = new List<Constraint>();

		public bool Enabled { get; set; }
		/// <summary>
		/// The getter returns a new array and the setter copies the one given, with null becoming
		/// an empty list. Assigning does not mark the section dirty.
		/// </summary>
		public Constraint[] Constraints { get { return lstConstraints.ToArray(); } set { lstConstraints = new List<Constraint>(value ?? new Constraint[0]); } }

		/// <summary>
		/// Count and the indexer are views of the list and are not written to the project file.
		/// </summary>
		[XmlIgnore]
		public int Count { get { return lstConstraints.Count; } }
		public Constraint this[int iIdx] { get { return lstConstraints[iIdx]; } }

		public int GetConstraintCount() { return Count; }
		public ConstraintType GetConstraintType(int iIdx) { return lstConstraints[iIdx].Type; }

		public void GetLevelConstraint(int iIdx, ref int iAttribute, ref int iLevel1, ref int iLevel2)
		{
			LevelConstraint c = (LevelConstraint)lstConstraints[iIdx];
			// Stored numbers are 1-based, so a stored Attribute 3 comes back as 2.
			iAttribute = c.Attribute - 1;
			iLevel1 = c.Level1 - 1;
			iLevel2 = c.Level2 - 1;
		}

		public void GetLinearZeroConstraint(int iIdx, ref int iAttribute, ref ConstraintComparator comparator)
		{
			LinearZeroConstraint c = (LinearZeroConstraint)lstConstraints[iIdx];
			iAttribute = c.Attribute - 1;
			comparator = c.Comparator;
		}

		public void GetTwoLinearsConstraint(int iIdx, ref int iAttribute1, ref ConstraintComparator comparator, ref int iAttribute2)
		{
			TwoLinearsConstraint c = (TwoLinearsConstraint)lstConstraints[iIdx];
			iAttribute1 = c.Attribute1 - 1;
			comparator = c.Comparator;
			iAttribute2 = c.Attribute2 - 1;
		}

		public bool AddLevelConstraint(int iAttribute, int iLevel1, int iLevel2)
		{
			// Example: AddLevelConstraint(0, 1, 2) stores Attribute 1, Level1 2 and Level2 3.
			return Add(new LevelConstraint { Attribute = iAttribute + 1, Level1 = iLevel1 + 1, Level2 = iLevel2 + 1 });
		}

		public bool AddLinearZeroConstraint(int iAttribute, ConstraintComparator comparator)
		{
			return Add(new LinearZeroConstraint { Attribute = iAttribute + 1, Comparator = comparator });
		}

		public bool AddTwoLinearsConstraint(int iAttribute1, ConstraintComparator comparator, int iAttribute2)
		{
			return Add(new TwoLinearsConstraint { Attribute1 = iAttribute1 + 1, Comparator = comparator, Attribute2 = iAttribute2 + 1 });
		}

		public bool RemoveConstraint(int iIdx)
		{
			// An index out of range throws before the section is marked dirty.
			lstConstraints.RemoveAt(iIdx);
			SetDirty();
			return IsDirty;
		}

		/// <summary>
		/// Every add marks the section dirty. It returns IsDirty, which SetDirty has just made true
		/// unless a DirtyChanged handler clears it.
		/// </summary>
		private bool Add(Constraint constraint)
		{
			lstConstraints.Add(constraint);
			SetDirty();
			return IsDirty;
		}

		/// <summary>
		/// The project checks each constraint against the attribute table; the list itself has no
		/// rule of its own.
		/// </summary>
		public IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null)
		{
			// A new empty list each call, so callers can add to it without side effects.
			return new ErrorQueryList();
		}
	}
}
