/*
 * Lets the user build one constraint on a project attribute through three cascading list boxes: an
 * attribute list, an option list built for the chosen attribute, and, for part-worth options that
 * name a level, a list of the remaining levels. Each selection handler refills the next list and
 * calls that list's handler directly so the chain settles, then rewrites the summary label. The
 * int arrays filled while the lists are built translate list positions back to attribute, option
 * and level indices, and the save handler reads them to call the project's constraint methods.
 * Project must be set before the form loads, since loading reads attributes from it. When any add
 * call returns true, DirtyChanged is raised.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;

namespace CBCHBWin
{
    using CBCHBCommon;
    using CBCHBProject;

    public partial class FormAddConstraint : System.Windows.Forms.Form
    {
		private ListBox listBoxSelectAttribute;
		private Label lblSelectAttribute;
		private Label lblSelectOption;
		private ListBox listBoxSelectOption;
		private ListBox listBoxSelectLevel2;
		private Label lblSummary;
		private Button btSave;
		private Button btCancel;

		/// <summary>
		/// Set through the write-only Project property; every list builder, handler and the summary
		/// read attributes and constraints from it, so it must be assigned before Load.
		/// </summary>
		private CBCHBProject.ICBCHBProject IProject;

		private ToolTip toolTipText;

		// use these indices to map between item indices in listBoxSelectAttribute and iAtt
		private int[] aiAttributeIndices;

		// use these indices to map between item indices in listBoxSelectOption and option specified by int
		private int[] aiIndicesToOption;

		/// <summary>
		/// Maps each position in listBoxSelectLevel2 to a level index of the selected attribute;
		/// rebuilt by CreateLevel2List whenever the level list is refilled.
		/// </summary>
		private int[] aiIndicesToLevel2;

		/// <summary>
		/// Backing delegate for DirtyChanged; it is null while nothing is subscribed, which
		/// btSave_Click checks before raising.
		/// </summary>
		private DirtyEventHandler dirtyChanged;
		public event DirtyEventHandler DirtyChanged
		{
			// Synchronized makes each accessor lock on the form instance, so concurrent subscribe
			// and unsubscribe calls cannot interleave while the delegate is recombined.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.dirtyChanged = (DirtyEventHandler) Delegate.Combine(this.dirtyChanged, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.dirtyChanged = (DirtyEventHandler) Delegate.Remove(this.dirtyChanged, value);
			}
		}

		/// <summary>
		/// Write-only; the caller supplies the project before the form is shown.
		/// </summary>
		public CBCHBProject.ICBCHBProject Project
		{
			set
			{
				this.IProject = value;
			}
		}
    
        public FormAddConstraint()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

		/// <summary>
		/// Fills the attribute list, then runs its selection handler by hand; with nothing selected
		/// yet, this disables the option list and the Add button and sets the summary to a prompt.
		/// </summary>
		private void FormAddEditConstraint_Load(object sender, System.EventArgs e)
		{
			this.listBoxSelectAttribute.Items.AddRange(this.CreateAttributeList());
			this.listBoxSelectAttribute_SelectedIndexChanged(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Refills the options for the newly chosen attribute and cascades into the option handler,
		/// so the level list and the Add button match the fresh, unselected option list.
		/// </summary>
		private void listBoxSelectAttribute_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.listBoxSelectAttribute.SelectedIndex > -1)
			{
				this.toolTipText.SetToolTip(
					this.listBoxSelectAttribute,
					this.listBoxSelectAttribute.Items[this.listBoxSelectAttribute.SelectedIndex].ToString());

				this.listBoxSelectOption.Enabled = true;
				this.listBoxSelectOption.Items.Clear();
				this.listBoxSelectOption.Items.AddRange(this.CreateOptionList());
				this.listBoxSelectOption_SelectedIndexChanged(this, System.EventArgs.Empty);
			}
			else
			{
				this.toolTipText.SetToolTip(
					this.listBoxSelectAttribute,
					string.Empty);

				// With no attribute there is nothing to save; the two dependent lists get
				// placeholder text and are disabled, so their placeholders cannot be picked.
				this.btSave.Enabled = false;

				this.listBoxSelectOption.Enabled = false;
				this.listBoxSelectOption.Items.Clear();
				this.listBoxSelectOption.Items.Add("No attribute is selected");

				this.listBoxSelectLevel2.Enabled = false;
				this.listBoxSelectLevel2.Items.Clear();
				this.listBoxSelectLevel2.Items.Add("Not available for current option");
			}

			this.UpdateSummary();
		}

		private void listBoxSelectOption_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The Enabled test keeps the placeholder entry, shown while the list is disabled, from
			// being treated as a real option.
			if (this.listBoxSelectOption.SelectedIndex > -1 && this.listBoxSelectOption.Enabled)
			{
				this.toolTipText.SetToolTip(
					this.listBoxSelectOption,
					this.listBoxSelectOption.Items[this.listBoxSelectOption.SelectedIndex].ToString());

				// Indices 0 and 1 are the two whole-attribute constraints, which need no second
				// level, so Add is ready at once.
				if (this.listBoxSelectOption.SelectedIndex < 2)
				{
					this.btSave.Enabled = true;

					this.listBoxSelectLevel2.Enabled = false;
					this.listBoxSelectLevel2.Items.Clear();
					this.listBoxSelectLevel2.Items.Add("Not available for current option");
				}
				else if (this.IProject.AttributeInfo.GetAttributeCodingMethod(this.IdxToAtt(this.listBoxSelectAttribute.SelectedIndex)) == 
					AttributeCodingMethod.PartWorth)
				{
					// A part-worth option from index 2 on names a first level, so the user must
					// also pick a second level; the level handler then decides whether Add is
					// enabled.
					this.listBoxSelectLevel2.Enabled = true;
					this.listBoxSelectLevel2.Items.Clear();
					this.listBoxSelectLevel2.Items.AddRange(this.CreateLevel2List());
					this.listBoxSelectLevel2_SelectedIndexChanged(this, System.EventArgs.Empty);
				}
				else
				{
					// For linear or user-specified attributes, an entry from index 2 on names
					// another attribute, which is already a complete choice.
					this.btSave.Enabled = true;

					this.listBoxSelectLevel2.Enabled = false;
					this.listBoxSelectLevel2.Items.Clear();
					this.listBoxSelectLevel2.Items.Add("Not available for current option");
				}
			}
			else
			{
				this.toolTipText.SetToolTip(
					this.listBoxSelectOption,
					string.Empty);

				this.btSave.Enabled = false;

				this.listBoxSelectLevel2.Enabled = false;
				this.listBoxSelectLevel2.Items.Clear();
				this.listBoxSelectLevel2.Items.Add("Not available for current option");
			}

			this.UpdateSummary();
		}

		private void listBoxSelectLevel2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A disabled level list holds only its placeholder, so the Add button is left as the
			// option handler set it.
			if (this.listBoxSelectLevel2.Enabled)
			{
				if (this.listBoxSelectLevel2.SelectedIndex > -1)
				{
					this.btSave.Enabled = true;

					this.toolTipText.SetToolTip(
						this.listBoxSelectLevel2,
						this.listBoxSelectLevel2.Items[this.listBoxSelectLevel2.SelectedIndex].ToString());
				}
				else
				{
					this.btSave.Enabled = false;

					this.toolTipText.SetToolTip(
						this.listBoxSelectLevel2,
						string.Empty);
				}
			}
			else
			{
				this.toolTipText.SetToolTip(
					this.listBoxSelectLevel2,
					string.Empty);
			}

			this.UpdateSummary();
		}

		/// <summary>
		/// Reads the three selections, translates them through the index arrays and adds
		/// constraints to the project; bDirty records whether any add call returned true.
		/// </summary>
		private void btSave_Click(object sender, System.EventArgs e)
		{
			bool bDirty = false;

			if (this.listBoxSelectAttribute.SelectedIndex > -1)
			{
				int iAtt = this.IdxToAtt(this.listBoxSelectAttribute.SelectedIndex);
				AttributeCodingMethod codingMethod = this.IProject.AttributeInfo.GetAttributeCodingMethod(iAtt);
				int attrLevelCount = this.IProject.AttributeInfo.GetAttributeLevelCount(iAtt);

				if (this.listBoxSelectOption.SelectedIndex >= 2)
				{
					if (codingMethod == 
						AttributeCodingMethod.PartWorth)
					{
						if (this.listBoxSelectLevel2.SelectedIndex > -1)
						{
							// For part-worth attributes, entries from index 2 on map to a
							// level index. Nothing is added until a second level is chosen.
							int iOption = this.aiIndicesToOption[this.listBoxSelectOption.SelectedIndex];
							int iLevel2 = this.aiIndicesToLevel2[this.listBoxSelectLevel2.SelectedIndex];

							bDirty |= this.IProject.ConstraintInfo.AddLevelConstraint(iAtt, iOption, iLevel2);
						}
					}
					else
					{
						int iAtt2 = this.aiIndicesToOption[this.listBoxSelectOption.SelectedIndex];
						
						// The selected attribute is passed first with GreaterThan, matching the
						// summary text saying that it is preferred to the second attribute.
						bDirty |= this.IProject.ConstraintInfo.AddTwoLinearsConstraint(iAtt, ConstraintComparator.GreaterThan, iAtt2);
					}
				}
				else if (this.listBoxSelectOption.SelectedIndex == 1)
				{
					if (codingMethod == 
						AttributeCodingMethod.PartWorth)
					{
						// Worst-to-best constrains each level against the one before it, passing
						// (i+1, i), which makes levelCount-1 calls; with 3 levels these are (1,0)
						// and (2,1). A one-level attribute adds nothing.
						for (int i = 0; i < attrLevelCount - 1; i++)
						{
							bDirty |= this.IProject.ConstraintInfo.AddLevelConstraint(iAtt, i+1, i);
						}
					}
					else
					{
						bDirty |= this.IProject.ConstraintInfo.AddLinearZeroConstraint(iAtt, ConstraintComparator.LessThan);
					}
				}
				else if (this.listBoxSelectOption.SelectedIndex == 0)
				{
					if (codingMethod == 
						AttributeCodingMethod.PartWorth)
					{
						for (int i = 0; i < attrLevelCount - 1; i++)
						{
							// Best-to-worst passes (i, i+1) instead; with 3 levels the calls are
							// (0,1) and (1,2).
							bDirty |= this.IProject.ConstraintInfo.AddLevelConstraint(iAtt, i, i+1);
						}
					}
					else
					{
						bDirty |= this.IProject.ConstraintInfo.AddLinearZeroConstraint(iAtt, ConstraintComparator.GreaterThan);
					}
				}
			}

			// Listeners are notified only when at least one add call returned true.
			if (bDirty && dirtyChanged != null)
			{
				dirtyChanged(this, DirtyEventArgs.Dirty);
			}
		}

		/// <summary>
		/// Builds labels of the form 'label [coding description]' for part-worth, linear and
		/// user-specified attributes and records each one's list position in aiAttributeIndices;
		/// Excluded attributes get -1 and are not listed. For the coding methods PartWorth,
		/// Excluded, Linear, the labels go to positions 0 and 1 and the map is [0, -1, 1].
		/// </summary>
		private string[] CreateAttributeList()
		{
			int nAtts = IProject.AttributeInfo.AttributeCount;

			this.aiAttributeIndices = new int[nAtts];

			ArrayList alAtts = new ArrayList();

			int i;
			int j = 0;
			for (i = 0; i < nAtts; i++)
			{
				string sAttLabel = this.IProject.AttributeInfo.GetAttributeLabel(i);
				AttributeCodingMethod codingMethod = this.IProject.AttributeInfo.GetAttributeCodingMethod(i);

				switch (codingMethod)
				{
					case AttributeCodingMethod.PartWorth:
					case AttributeCodingMethod.Linear:
					case AttributeCodingMethod.UserSpecified:
						alAtts.Add(
							string.Format(
								"{0} [{1}]",
								sAttLabel,
								codingMethod.ToDescription()));

						this.aiAttributeIndices[i] = j++;
						break;
					case AttributeCodingMethod.Excluded:
						this.aiAttributeIndices[i] = -1;
						break;
					default:
						break;
				}
			}

			string[] asAttrs = new string[alAtts.Count];
			alAtts.CopyTo(asAttrs);

			return asAttrs;
		}

		/// <summary>
		/// Rebuilds the option labels and aiIndicesToOption together so their positions match; the
		/// first two entries are fixed actions and map to -1.
		/// </summary>
		private string[] CreateOptionList()
		{
			if (this.listBoxSelectAttribute.SelectedIndex == -1)
			{
				return null;
			}

			int iAtt = this.IdxToAtt(this.listBoxSelectAttribute.SelectedIndex);

			string[] asOptions = null;

			switch (this.IProject.AttributeInfo.GetAttributeCodingMethod(iAtt))
			{
				case AttributeCodingMethod.PartWorth:
				{
					// Part-worth attributes get one 'Prefer level to' entry per level, mapped to
					// that level index; 3 levels give 5 entries and the map [-1, -1, 0, 1, 2].
					int iLevelCount = this.IProject.AttributeInfo.GetAttributeLevelCount(iAtt);
					asOptions = new string[iLevelCount + 2];
					this.aiIndicesToOption = new int[iLevelCount + 2];

					asOptions[0] = "Constrain best-to-worst";
					this.aiIndicesToOption[0] = -1;

					asOptions[1] = "Constrain worst-to-best";
					this.aiIndicesToOption[1] = -1;

					for (int i = 0; i < iLevelCount; i++)
					{
						asOptions[i+2] = string.Format(
							"Prefer '{0}' to",
							this.IProject.AttributeInfo.GetAttributeLevelLabel(iAtt, i));

						this.aiIndicesToOption[i+2] = i;
					}
				}
				break;
				case AttributeCodingMethod.Linear:
				case AttributeCodingMethod.UserSpecified:
				{
					// Linear and user-specified attributes get one entry per other linear or
					// user-specified attribute, mapped to that attribute's index; j counts them so
					// that both arrays can be sized j+2. With attribute 0 selected, 1 part-worth
					// and 2 user-specified, the map is [-1, -1, 2].
					int j = 0;
					int nAtts = IProject.AttributeInfo.AttributeCount;
					ArrayList alOptions = new ArrayList();

					for (int i = 0; i < nAtts; i++)
					{
						if (i != iAtt)
						{
							AttributeCodingMethod codingMethod = this.IProject.AttributeInfo.GetAttributeCodingMethod(i);

							if (codingMethod == 
								AttributeCodingMethod.Linear ||
								codingMethod == 
								AttributeCodingMethod.UserSpecified)
							{
								j++;
								alOptions.Add(i);
							}
						}
					}

					asOptions = new string[j+2];
					this.aiIndicesToOption = new int[j+2];

					asOptions[0] = "Constrain greater than zero";
					this.aiIndicesToOption[0] = -1;

					asOptions[1] = "Constrain less than zero";
					this.aiIndicesToOption[1] = -1;

					for (int i = 0; i < j; i++)
					{
						int iAtt2 = (int) alOptions[i];
						asOptions[i+2] = string.Format(
							"Prefer to '{0}'",
							this.IProject.AttributeInfo.GetAttributeLabel(iAtt2));
						
						this.aiIndicesToOption[i+2] = iAtt2;
					}
				}
				break;
			}

			return asOptions;
		}

		/// <summary>
		/// Lists every level of the selected part-worth attribute except the one named by the
		/// chosen option; it returns null in every other case.
		/// </summary>
		private string[] CreateLevel2List()
		{
			if (this.listBoxSelectAttribute.SelectedIndex == -1)
			{
				return null;
			}

			if (this.listBoxSelectOption.SelectedIndex < 2)
			{
				return null;
			}

			int iAtt = this.IdxToAtt(this.listBoxSelectAttribute.SelectedIndex);

			if (this.IProject.AttributeInfo.GetAttributeCodingMethod(iAtt) != 
				AttributeCodingMethod.PartWorth)
			{
				return null;
			}

			// This relies on CreateOptionList mapping option i+2 to level i for part-worth
			// attributes.
			int iLevel1 = this.listBoxSelectOption.SelectedIndex - 2;

			string[] asLevels = null;
			switch (this.IProject.AttributeInfo.GetAttributeCodingMethod(iAtt))
			{
				case AttributeCodingMethod.PartWorth:
				{
					ArrayList alLevels = new ArrayList();
					int nLevels = this.IProject.AttributeInfo.GetAttributeLevelCount(iAtt);
					
					for (int i = 0; i < nLevels; i++)
					{
						if (i != iLevel1)
						{
							alLevels.Add(i);
						}
					}

					// One level is left out, so both arrays hold nLevels-1 entries; with 4 levels
					// and option index 3 (level 1), the list shows levels 0, 2 and 3 and the map
					// is [0, 2, 3].
					asLevels = new string[nLevels-1];
					this.aiIndicesToLevel2 = new int[nLevels-1];
					int j;
					for (int i = 0; i < nLevels-1; i++)
					{
						j = (int) alLevels[i];
						asLevels[i] = this.IProject.AttributeInfo.GetAttributeLevelLabel(iAtt, j);
						this.aiIndicesToLevel2[i] = j;
					}
				}
				break;
			}

			return asLevels;
		}

		/// <summary>
		/// Converts an attribute index to its list position, as recorded by CreateAttributeList.
		/// </summary>
		private int AttToIdx(int iAtt)
		{
			return this.aiAttributeIndices[iAtt];
		}

		/// <summary>
		/// Reverse lookup by linear scan: returns the first attribute whose recorded position
		/// equals iIdx, or -1 when none does. With the map [0, -1, 1], list position 1 yields
		/// attribute 2.
		/// </summary>
		private int IdxToAtt(int iIdx)
		{
			int nAtts = this.IProject.AttributeInfo.AttributeCount;
			for (int i = 0; i < nAtts; i++)
			{
				if (this.AttToIdx(i) == iIdx)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Describes the pending constraint in the summary label and its tooltip, based on the
		/// current selections. It runs at the end of every handler, so during a cascade the last
		/// call leaves the final text.
		/// </summary>
		private void UpdateSummary()
		{
			if (this.listBoxSelectAttribute.SelectedIndex > -1)
			{
				int iAtt = this.IdxToAtt(this.listBoxSelectAttribute.SelectedIndex);
				string sAttLabel = this.IProject.AttributeInfo.GetAttributeLabel(iAtt);
				AttributeCodingMethod codingMethod = this.IProject.AttributeInfo.GetAttributeCodingMethod(iAtt);
				int attrLevelCount = this.IProject.AttributeInfo.GetAttributeLevelCount(iAtt);

				if (this.listBoxSelectOption.SelectedIndex >= 2)
				{
					if (codingMethod == 
						AttributeCodingMethod.PartWorth)
					{
						// For part-worth attributes, the option map gives the first level; the
						// second level is needed only for the full sentence.
						int iLevel1 = this.aiIndicesToOption[this.listBoxSelectOption.SelectedIndex];
						if (this.listBoxSelectLevel2.SelectedIndex > -1)
						{
							int iLevel2 = this.aiIndicesToLevel2[this.listBoxSelectLevel2.SelectedIndex];
							this.lblSummary.Text = string.Format(
								"For '{0}', '{1}' will be preferred to '{2}'.",
								sAttLabel,
								this.IProject.AttributeInfo.GetAttributeLevelLabel(iAtt, iLevel1),
								this.IProject.AttributeInfo.GetAttributeLevelLabel(iAtt, iLevel2));
						}
						else
						{
							this.lblSummary.Text = string.Format(
								"Please select an option for constraining '{0}', '{1}'.",
								sAttLabel,
								this.IProject.AttributeInfo.GetAttributeLevelLabel(iAtt, iLevel1));
						}
					}
					else
					{
						int iAtt2 = this.aiIndicesToOption[this.listBoxSelectOption.SelectedIndex];
						this.lblSummary.Text = string.Format(
							"'{0}' will be preferred to '{1}'.",
							sAttLabel,
							this.IProject.AttributeInfo.GetAttributeLabel(iAtt2));
					}
				}
				else if (this.listBoxSelectOption.SelectedIndex == 1)
				{
					if (codingMethod == 
						AttributeCodingMethod.PartWorth)
					{
						// The count shown matches the levelCount-1 calls that btSave_Click makes
						// for this option.
						this.lblSummary.Text = string.Format(
							"'{0}' will be constrained worst-to-best, creating {1} constraint(s).",
							sAttLabel,
							attrLevelCount - 1);
					}
					else
					{
						this.lblSummary.Text = string.Format(
							"'{0}' will be constrained to be less than zero.",
							sAttLabel);
					}
				}
				else if (this.listBoxSelectOption.SelectedIndex == 0)
				{
					if (codingMethod == 
						AttributeCodingMethod.PartWorth)
					{
						this.lblSummary.Text = string.Format(
							"'{0}' will be constrained best-to-worst, creating {1} constraint(s).",
							sAttLabel,
							attrLevelCount - 1);
					}
					else
					{
						this.lblSummary.Text = string.Format(
							"'{0}' will be constrained to be greater than zero.",
							sAttLabel);
					}
				}
				else
				{
					this.lblSummary.Text = string.Format(
						"Please select an option for constraining '{0}'.",
						sAttLabel);
				}
			}
			else
			{
				this.lblSummary.Text = "Please select an attribute to constrain.";
			}

			this.toolTipText.SetToolTip(this.lblSummary, this.lblSummary.Text);
		}

		/// <summary>
		/// KeyPreview, set in the designer, lets the form receive F1 even while a list box has
		/// focus; the key is marked handled after the help topic opens.
		/// </summary>
		private void FormAddConstraint_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				CBCHBApplication.ShowHelpTopic("FormConstraints");
				e.Handled = true;
			}
		}
    }
}
