/*
 * Shows a project's constraints as readable sentences and lets the user add or remove them. On
 * load it reads each constraint by index from the project's ConstraintInfo, formats it by type
 * using attribute and level labels from AttributeInfo, and fills the list box; a project with no
 * constraints gets one grayed placeholder line instead. Adding opens FormAddConstraint and
 * rebuilds the list after OK, while removing deletes the selected constraint from both the project
 * and the list at the same index. Changes accumulate in a dirty flag reported through
 * DirtyChanged, and Project must be set before the form loads because the load handler reads it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using CBCHBWin.CBCHBProject;
using CBCHBWin.CBCHBCommon;
using BRASATEC.Application;
using BRASATEC.Data.CBC;

/////////////////////////////////////////////////////////////////////////////
// FormConstraints dialog

namespace CBCHBWin
{
    public class FormConstraints : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListBox listBoxConstraints;
        private System.Windows.Forms.ContextMenu contextMenuConstraints;
        private System.Windows.Forms.MenuItem menuItemRemoveConstraint;
        private System.Windows.Forms.MenuItem menuItemAddConstraint;       
        /// <summary>
        /// Set through Project before the dialog is shown; every handler and formatter reads
        /// constraints and labels from it.
        /// </summary>
        private ICBCHBProject IProject = null;
        private System.Windows.Forms.Label lblConstraintList;
        private System.Windows.Forms.Button btAdd;
        private System.Windows.Forms.Button btRemove;
        private System.Windows.Forms.Button btOK;
        /// <summary>
        /// Only ever combined with |=, so once a change is recorded it stays true for the life of
        /// this form.
        /// </summary>
        private bool bIsDirty = false;
        
        /// <summary>
        /// Raised after each removal and whenever the add dialog reports a change of its own.
        /// </summary>
        public event DirtyEventHandler DirtyChanged;
        private System.ComponentModel.Container components = null;
        
        #region Public exposed interface members

        public ICBCHBProject Project
        {
            set
            {
                IProject = value;
            }
        }
        
        #endregion

        /// <summary>
        /// Normal list text color, kept so PopulateConstraints can restore it after the grayed
        /// placeholder has been shown.
        /// </summary>
        private System.Drawing.Color crCache = SystemColors.WindowText;

        #region Constructors, Destructors, and Cleanup
        
        public FormConstraints()
        {
            InitializeComponent();
            // Read after InitializeComponent so it reflects the list box as the designer set it
            // up.
            crCache = listBoxConstraints.ForeColor;
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.listBoxConstraints = new System.Windows.Forms.ListBox();
            this.contextMenuConstraints = new System.Windows.Forms.ContextMenu();
            this.menuItemAddConstraint = new System.Windows.Forms.MenuItem();
            this.menuItemRemoveConstraint = new System.Windows.Forms.MenuItem();
            this.lblConstraintList = new System.Windows.Forms.Label();
            this.btAdd = new System.Windows.Forms.Button();
            this.btRemove = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBoxConstraints
            // 
            this.listBoxConstraints.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.listBoxConstraints.ContextMenu = this.contextMenuConstraints;
            this.listBoxConstraints.Location = new System.Drawing.Point(8, 28);
            this.listBoxConstraints.Name = "listBoxConstraints";
            this.listBoxConstraints.Size = new System.Drawing.Size(476, 238);
            this.listBoxConstraints.TabIndex = 2;
            this.listBoxConstraints.SelectedIndexChanged += new System.EventHandler(this.listBoxConstraints_SelectedIndexChanged);
            // 
            // contextMenuConstraints
            // 
            this.contextMenuConstraints.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                    this.menuItemAddConstraint,
                                                                                                    this.menuItemRemoveConstraint});
            // 
            // menuItemAddConstraint
            // 
            this.menuItemAddConstraint.Index = 0;
            this.menuItemAddConstraint.Text = "Add Constraint...";
            this.menuItemAddConstraint.Click += new System.EventHandler(this.menuItemAddConstraint_Click);
            // 
            // menuItemRemoveConstraint
            // 
            this.menuItemRemoveConstraint.Index = 1;
            this.menuItemRemoveConstraint.Text = "Remove Constraint";
            this.menuItemRemoveConstraint.Click += new System.EventHandler(this.menuItemRemoveConstraint_Click);
            // 
            // lblConstraintList
            // 
            this.lblConstraintList.Location = new System.Drawing.Point(8, 4);
            this.lblConstraintList.Name = "lblConstraintList";
            this.lblConstraintList.Size = new System.Drawing.Size(476, 23);
            this.lblConstraintList.TabIndex = 1;
            this.lblConstraintList.Text = "Below are the constraints specified for this study.  Use the right mouse button for" +
                " options.";
            // 
            // btAdd
            // 
            this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btAdd.Location = new System.Drawing.Point(16, 276);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(72, 23);
            this.btAdd.TabIndex = 3;
            this.btAdd.Text = "Add...";
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // btRemove
            // 
            this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btRemove.Location = new System.Drawing.Point(96, 276);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size(72, 23);
            this.btRemove.TabIndex = 4;
            this.btRemove.Text = "Remove";
            this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(404, 276);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(72, 23);
            this.btOK.TabIndex = 0;
            this.btOK.Text = "Close";
            // 
            // FormConstraints
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(490, 308);
            this.ControlBox = false;
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btRemove);
            this.Controls.Add(this.btAdd);
            this.Controls.Add(this.lblConstraintList);
            this.Controls.Add(this.listBoxConstraints);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(498, 342);
            this.Name = "FormConstraints";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Constraint List";
            this.Load += new System.EventHandler(this.FormConstraints_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormConstraints_KeyUp);
            this.ResumeLayout(false);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }                
            }
            
            base.Dispose(disposing);
        }
        #endregion
        
        #region Event handling

        private void FormConstraints_Load(object sender, System.EventArgs e)
        {
            PopulateConstraints();
            // Called directly so the remove controls start in the right state before the user
            // selects anything.
            listBoxConstraints_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void listBoxConstraints_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Enabling depends on the project's constraint count, not on a selection, so the
            // placeholder row leaves removal disabled; the remove handlers check for a selection
            // themselves.
            bool bEnable = IProject.ConstraintInfo.GetConstraintCount() > 0;
            menuItemRemoveConstraint.Enabled = bEnable;
            btRemove.Enabled = bEnable;
        }

        private void menuItemAddConstraint_Click(object sender, System.EventArgs e)
        {
            FormAddConstraint dlg = new FormAddConstraint();
            dlg.Project = this.IProject;
            // The add dialog's own dirty reports are forwarded through this form even when the
            // user later cancels it.
            dlg.DirtyChanged += new DirtyEventHandler(AddConstraint_DirtyChanged);
            if(dlg.ShowDialog() == DialogResult.OK)
            {
                // The list is rebuilt only after OK; on any other result it is left as it was.
                PopulateConstraints();
            }
            // A form shown with ShowDialog is not disposed on close, so it is released here.
            dlg.Dispose();
        }

        private void menuItemRemoveConstraint_Click(object sender, System.EventArgs e)
        {
            if (listBoxConstraints.SelectedIndices.Count > 0)
            {
                DialogResult iResult = MessageBox.Show("Are you sure you want to remove the selected constraint?",
                    "Remove Constraint", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if(iResult == DialogResult.No)
                {
                    return;
                }
                // The list position is passed as the constraint index, so the list's order must
                // follow the project's order; the list itself is still unchanged at this point.
                this.bIsDirty |= IProject.ConstraintInfo.RemoveConstraint(listBoxConstraints.SelectedIndices[0]);
                listBoxConstraints.Items.RemoveAt(listBoxConstraints.SelectedIndices[0]);
                
                // When the last constraint goes, the placeholder replaces the now empty list and
                // turns it gray.
                if (IProject.ConstraintInfo.GetConstraintCount() == 0)
                    ShowEmptyMessage();
                
                // Fires even if RemoveConstraint returned false; the event carries the accumulated
                // flag, not the result of this call.
                this.FireDirtyChanged();            
            }
        }

        private void btAdd_Click(object sender, System.EventArgs e)
        {
            menuItemAddConstraint_Click(this, EventArgs.Empty);
        }

        private void btRemove_Click(object sender, System.EventArgs e)
        {
            // The remove handler repeats this check, so the button does nothing without a
            // selection.
            if (listBoxConstraints.SelectedIndices.Count > 0)
            {
                menuItemRemoveConstraint_Click(this, EventArgs.Empty);
            }
        }

        private void AddConstraint_DirtyChanged(object sender, DirtyEventArgs e)
        {
            // OR-ing keeps an earlier change from being cleared by a later report that is not
            // dirty.
            this.bIsDirty |= e.IsDirty;
            this.FireDirtyChanged();
        }

        #endregion

        #region Helping functions

        /// <summary>
        /// The placeholder is an ordinary item and can be selected, but the count stays zero, so
        /// removal stays disabled.
        /// </summary>
        private void ShowEmptyMessage()
        {
            listBoxConstraints.Items.Clear();
            listBoxConstraints.ForeColor = SystemColors.GrayText;
            listBoxConstraints.Items.Add("<There are no constraints specified>");
            
        }

        /// <summary>
        /// Out-of-range indices are shown as UNKNOWNATT_n or UNKNOWNLEV_n instead of failing. For
        /// example, with attribute 1 having 3 levels, levels 0 and 4 give its label, level 0's
        /// label, and 'UNKNOWNLEV_4'.
        /// </summary>
        private string FormatLevelConstraint(int iAtt, int iLev1, int iLev2)
        {
            string strAtt = string.Empty;
            string strLev1 = string.Empty;
            string strLev2 = string.Empty;

            int iAttCnt = IProject.AttributeInfo.AttributeCount;
            if (iAtt >= 0 && iAtt < iAttCnt) 
            {
                strAtt = IProject.AttributeInfo.GetAttributeLabel(iAtt);
                int iLevCnt = IProject.AttributeInfo.GetAttributeLevelCount(iAtt);
                if (iLev1 >= 0 && iLev1 < iLevCnt) 
                {
                    strLev1 = IProject.AttributeInfo.GetAttributeLevelLabel(iAtt, iLev1);
                } 
                else 
                {
                    strLev1 = string.Format("UNKNOWNLEV_{0}", iLev1);
                }

                if (iLev2 >= 0 && iLev2 < iLevCnt) 
                {
                    strLev2 = IProject.AttributeInfo.GetAttributeLevelLabel(iAtt, iLev2);
                } 
                else 
                {
                    strLev2 = string.Format("UNKNOWNLEV_{0}", iLev2);
                }
            } 
            else 
            {
                // With an unknown attribute the level counts cannot be known, so both levels are
                // shown as unknown without being checked.
                strAtt = string.Format("UNKNOWNATT_{0}", iAtt);
                strLev1 = string.Format("UNKNOWNLEV_{0}", iLev1);
                strLev2 = string.Format("UNKNOWNLEV_{0}", iLev2);
            }

            return string.Format("'{0}', '{1}' should be preferred over '{2}'", strAtt, strLev1, strLev2);
        }

        private string FormatLinearZeroConstraint(int iAtt, ConstraintComparator comparator)
        {
            string strAtt = string.Empty;

            // An attribute index outside 0 to AttributeCount - 1 is shown as UNKNOWNATT_n.
            int iAttCnt = IProject.AttributeInfo.AttributeCount;
            if (iAtt >= 0 && iAtt < iAttCnt) 
            {
                strAtt = IProject.AttributeInfo.GetAttributeLabel(iAtt);
            } 
            else 
            {
                strAtt = string.Format("UNKNOWNATT_{0}", iAtt);
            }

            // A comparator other than GreaterThan or LessThan leaves the word empty, giving "'X' should be
            // zero".
            string strComp = string.Empty;
            if (comparator == ConstraintComparator.GreaterThan) 
            {
                strComp = "greater than";
            } 
            else if (comparator == ConstraintComparator.LessThan) 
            {
                strComp = "less than";
            }
            
            return string.Format("'{0}' should be {1} zero", strAtt, strComp);
        }

        private string FormatTwoLinearsConstraint(int iAtt1, ConstraintComparator comparator, int iAtt2)
        {
            int iAttCnt = IProject.AttributeInfo.AttributeCount;
            string strAtt1 = string.Empty;
            string strAtt2 = string.Empty;
            
            if (iAtt1 >= 0 && iAtt1 < iAttCnt) 
            {
                strAtt1 = IProject.AttributeInfo.GetAttributeLabel(iAtt1);
            }
            else 
            {
                strAtt1 = string.Format("UNKNOWNATT_{0}", iAtt1);
            }
            
            if (iAtt2 >= 0 && iAtt2 < iAttCnt) 
            {
                strAtt2 = IProject.AttributeInfo.GetAttributeLabel(iAtt2);
            } 
            else 
            {	
                strAtt2 = string.Format("UNKNOWNATT_{0}", iAtt2);
            }

            // If the comparator is neither GreaterThan nor LessThan, the format stays empty and
            // the result is an empty string, which PopulateConstraints then skips.
            string strFormat = string.Empty;
            if (comparator == ConstraintComparator.GreaterThan) 
            {
                strFormat = "'{0}' should be preferred over '{1}'";
            } 
            else if (comparator == ConstraintComparator.LessThan) 
            {
                // LessThan swaps the placeholders, so the preferred attribute is always named first.
                strFormat = "'{1}' should be preferred over '{0}'";
            }
            
            return string.Format(strFormat, strAtt1, strAtt2);
        }

        #endregion

        /// <summary>
        /// Rebuilds the whole list from the project each time; the placeholder path returns early
        /// so the gray color is kept, otherwise the cached color is restored first.
        /// </summary>
        private void PopulateConstraints()
        {
            int iNumCons = IProject.ConstraintInfo.GetConstraintCount();
            if (iNumCons == 0)
            {
                ShowEmptyMessage();
                return;
            }

            listBoxConstraints.Items.Clear();
            listBoxConstraints.ForeColor = crCache;
            for (int i = 0; i < iNumCons; i++)
            {
                string strCon = string.Empty;
                ConstraintType eType = IProject.ConstraintInfo.GetConstraintType(i);
                switch (eType) 
                {
                    case ConstraintType.Level:
                        // The locals are given values because ref arguments must be definitely
                        // assigned before the call.
                        int att = 0, lev1 = 0, lev2 = 0;
                        IProject.ConstraintInfo.GetLevelConstraint(i, ref att, ref lev1, ref lev2);
                        strCon = FormatLevelConstraint(att, lev1, lev2);
                        break;

                    case ConstraintType.Linear:
                        int iAtt = 0;
                        // GreaterThan here only gives the ref argument a definite value before the
                        // call.
                        ConstraintComparator strComp = ConstraintComparator.GreaterThan;
                        IProject.ConstraintInfo.GetLinearZeroConstraint(i, ref iAtt, ref strComp);
                        strCon = FormatLinearZeroConstraint(iAtt, strComp);
                        break;

                    case ConstraintType.Linears:
                        int iAtt1 = 0, iAtt2 = 0;
                        ConstraintComparator strComp1 = ConstraintComparator.GreaterThan;
                        IProject.ConstraintInfo.GetTwoLinearsConstraint(i, ref iAtt1, ref strComp1, ref iAtt2);
                        strCon = FormatTwoLinearsConstraint(iAtt1, strComp1, iAtt2);
                        break;
                    // Constraint types not handled above leave strCon empty, so they add no line.
                    default:
                        break;    
                }

                // Empty text, from an unhandled type or an unhandled Linears comparator, adds no
                // item to the list.
                if (strCon != string.Empty)
                {
                    listBoxConstraints.Items.Add(strCon);
                }
            }
        }
        
        private void FireDirtyChanged()
        {
            if (this.DirtyChanged != null)
            {
                // Reports the cumulative flag, so listeners see dirty once any change has happened
                // in this dialog.
                this.DirtyChanged(this, this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        private void FormConstraints_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview is on, so F1 reaches the form whichever control has focus; Handled stops
            // further processing of the key.
            if (e.KeyCode == Keys.F1)
            {
                CBCHBApplication.ShowHelpTopic(this);
                e.Handled = true;
            }
        }
    }
}
