/*
 * Writes a project's attribute definitions to a legacy value file, and adapts an application
 * status object to an engine status interface. Create first checks whether any attribute uses
 * user-specified coding. Only then does it read every respondent from the project's data file to
 * find the observed minimum and maximum of each such attribute. It then adds one entry per
 * attribute, in index order, between CreateNew and Close, with level values chosen by coding
 * method. CBCHBStatusHelper forwards messages and cancel checks, and does nothing when it has no
 * status object.
 */
using System;
using System.Windows.Forms;
using BRASATEC.Data;

namespace CBCHBWin.CBCHBProject
{
    class VALFileExport
    {
        static public void Create(string strFile,ICBCHBProject project)
        {
            CoLegacyFileLib.IValFile valFile=new CoLegacyFileLib.CoValFileClass();
            valFile.CreateNew(strFile,CoLegacyFileLib.ENUM_LEGACY_FILE_ENCODING.LEGACY_FILE_ENCODING_ANSI,CoLegacyFileLib.ENUM_LEGACY_FILE_LINEFEED.LEGACY_FILE_LINEFEED_NL);

            int nAttributeCount=project.AttributeInfo.AttributeCount;
            bool fDataRequired=false;
            // The scan stops at the first user-specified attribute, since one such attribute is
            // enough to require the data pass.
            for(int nAttribute=0;nAttribute<nAttributeCount && !fDataRequired;++nAttribute)
            {
                if(project.AttributeInfo.GetAttributeCodingMethod(nAttribute)==BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.UserSpecified)
                {
                    fDataRequired=true;
                }
            }

            // Both arrays are only filled when the data pass runs, and are only read for
            // user-specified attributes, which trigger that pass.
            double [] dMinDataValue=new double[nAttributeCount];
            double [] dMaxDataValue=new double[nAttributeCount];

            if(fDataRequired)
            {
                BRASATEC.Data.CBC.ICBCData data=project.DataInfo;
                data.OpenDataFile();

                for(int nAttribute=0;nAttribute<nAttributeCount;++nAttribute)
                {
                    // Seeding min high and max low lets the first observed value replace both. If
                    // no value is seen, the range stays at int.MaxValue and int.MinValue.
                    dMinDataValue[nAttribute]=int.MaxValue;
                    dMaxDataValue[nAttribute]=int.MinValue;
                }

                BRASATEC.Data.CBC.CBCRespondent respondent;
                while(data.ReadNextRespondent(out respondent))
                {
                    for(int nTask=0;nTask<respondent.NumTasks;++nTask)
                    {
                        for(int nConcept=0;nConcept<respondent.Tasks[nTask].NumConcepts;++nConcept)
                        {
                            // The bound is the task's own attribute count, and its indices are
                            // used directly as project attribute indices.
                            for(int nAttribute=0;nAttribute<respondent.Tasks[nTask].NumAttributes;++nAttribute)
                            {
                                if(project.AttributeInfo.GetAttributeCodingMethod(nAttribute)==BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.UserSpecified)
                                {
                                    dMinDataValue[nAttribute]=Math.Min(dMinDataValue[nAttribute],respondent.Tasks[nTask].Concepts[nConcept,nAttribute]);
                                    dMaxDataValue[nAttribute]=Math.Max(dMaxDataValue[nAttribute],respondent.Tasks[nTask].Concepts[nConcept,nAttribute]);

                                }
                            }
                        }
                    }
                }

                data.CloseDataFile();
            }

            for(int nAttribute=0;nAttribute<nAttributeCount;++nAttribute)
            {
                string strAttribute=project.AttributeInfo.GetAttributeLabel(nAttribute);
                double [] dAttributeLevels;
                switch(project.AttributeInfo.GetAttributeCodingMethod(nAttribute))
                {
                case BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.PartWorth:
                    dAttributeLevels=new double[project.AttributeInfo.GetAttributeLevelCount(nAttribute)];
                    for(int nLevel=0;nLevel<project.AttributeInfo.GetAttributeLevelCount(nAttribute);++nLevel)
                    {
                        // Part-worth levels are coded by position, so three levels give 1, 2, 3.
                        dAttributeLevels[nLevel]=nLevel+1;
                    }
                    break;
                case BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.Linear:
                    dAttributeLevels=new double[project.AttributeInfo.GetAttributeLevelCount(nAttribute)];
                    for(int nLevel=0;nLevel<project.AttributeInfo.GetAttributeLevelCount(nAttribute);++nLevel)
                    {
                        // Linear levels use each level's stored value rather than its position.
                        dAttributeLevels[nLevel]=project.AttributeInfo.GetAttributeLevelValue(nAttribute,nLevel,false);
                    }

                    break;
                case BRASATEC.Data.ConjointAttributes.AttributeCodingMethod.UserSpecified:
                    // User-specified attributes get exactly two levels, the observed extremes. For
                    // example, values 4, 2.5 and 7 give [2.5, 7].
                    dAttributeLevels=new double[2];
                    dAttributeLevels[0]=dMinDataValue[nAttribute];
                    dAttributeLevels[1]=dMaxDataValue[nAttribute];

                    break;
                default:
                    // Any other coding method aborts the export at this attribute.
                    throw new Exception("This attribute coding is not supported at this time.");
                }
                valFile.AddAttribute(strAttribute,ref dAttributeLevels);
            }
            valFile.Close();
        }
    }

    /// <summary>
    /// Lets engine code report progress and poll for cancellation through an optional application
    /// status object.
    /// </summary>
    internal class CBCHBStatusHelper : CoCBCHBEngineLib.ICBCHBStatus
    {
        private BRASATEC.Application.IStatus status;
        public CBCHBStatusHelper(BRASATEC.Application.IStatus status)
        {
            this.status=status;
        }

        public void SetStatusMessage(string bstrMsg)
        {
            if(status!=null)
            {
                status.SetMessage(bstrMsg);
            }
        }

        public bool CheckForCancel()
        {
            // Without a status object, cancellation is never requested.
            return (status!=null && status.CheckForCancel());
        }
    }

}
