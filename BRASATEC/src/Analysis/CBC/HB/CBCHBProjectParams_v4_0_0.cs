/*
 * Holds project settings in the v4.0.0 layout as public fields and nested types marked for XML
 * serialization, and turns them into a v5.0.0 settings object through an explicit cast. The cast
 * marks the data file as legacy choice data and rebuilds attributes with their levels and
 * interactions, then tasks, constraints and respondent filters, through the new object's add
 * methods. After that it copies the sampler, prior and note settings. Attribute and level numbers
 * in v4 constraints are one-based and are lowered by one on conversion. Null interaction,
 * constraint and filter arrays are treated as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

namespace BRASATEC.Analysis.CBC.HB {
    public class CBCHBProjectParams_v4_0_0 {
        public CBCHBProjectParams_v4_0_0() { }

        // The ordering of elements is IMPORTANT
        public String DataFile = string.Empty;

        public CBCHBProjectParams_v4_0_0.AttributeTableClass AttributeTable = 
            new CBCHBProjectParams_v4_0_0.AttributeTableClass();

        public CBCHBProjectParams_v4_0_0.ChoiceTaskListClass TaskList = 
            new CBCHBProjectParams_v4_0_0.ChoiceTaskListClass();

        /// <summary>
        /// When a file is deserialized, these initializers stay in effect for any element the file
        /// leaves out, because the XML serializer only overwrites members it finds.
        /// </summary>
        public int NumBurnInIterations = 10000;
        public int NumSavedDraws = 10000;
        public int SkipDraw = 5;
        public int SkipLog = 100;
        public bool SaveDraws = false;
        public double TaskWeight = 5;
        public bool EstimateNoneIfPresent = true;

        public CBCHBProjectParams_v4_0_0.ConstraintListClass ConstraintList = 
            new CBCHBProjectParams_v4_0_0.ConstraintListClass();

        public CBCHBProjectParams_v4_0_0.RespondentFilterListClass RespondentFilterList = 
            new CBCHBProjectParams_v4_0_0.RespondentFilterListClass();


        public CBCHBProjectParams_v4_0_0.VariableCodingEnum VariableCoding = 
            CBCHBProjectParams_v4_0_0.VariableCodingEnum.Effects;

        public bool UseSmartStart = true;
        public int PriorDegreesOfFreedom = 5;
        public double PriorVariance = 2;

        public  CBCHBProjectParams_v4_0_0.PriorCovarianceMatrixClass PriorCovarianceMatrix = 
            new CBCHBProjectParams_v4_0_0.PriorCovarianceMatrixClass();

        public int RandomSeed = 0;

        public String Notes = string.Empty;

        // (cast operator)
        // Convert from V4.0.0 to V5.0.0
        public static explicit operator CBCHBProjectParams_v5_0_0(
           CBCHBProjectParams_v4_0_0 oV4) {
            // The conversion writes into CBCData, AttributeTable, ConstraintList,
            // RespondentFilterList and PriorCovarianceMatrix without creating them, so it relies
            // on the v5 constructor supplying those objects.
            CBCHBProjectParams_v5_0_0 oV5 = new CBCHBProjectParams_v5_0_0();

            oV5.CBCData.DataFileType = CBCDataConverter.DataFileTypes.LegacyChoice;
            oV5.CBCData.DataFile = oV4.DataFile;

            // Attributes
            for (Int32 iAttr = 0; iAttr < oV4.AttributeTable.Attributes.Length; iAttr++) {
                // Unlike the interaction, constraint and filter arrays, Attributes and each
                // attribute's Levels are indexed with no null fallback, so both must be set on any
                // object being converted.
                Attribute oAttr = oV4.AttributeTable.Attributes[iAttr];

                // Each v4 coding value maps to the v5 member of the same name. A value outside the
                // four cases keeps the PartWorth default.
                BRASATEC.Data.Conjoint.AttributeCodingMethod acm = BRASATEC.Data.Conjoint.AttributeCodingMethod.PartWorth;
                switch (oAttr.CodingMethod) {
                    case AttributeCodingMethod.PartWorth: acm = BRASATEC.Data.Conjoint.AttributeCodingMethod.PartWorth; break;
                    case AttributeCodingMethod.Linear: acm = BRASATEC.Data.Conjoint.AttributeCodingMethod.Linear; break;
                    case AttributeCodingMethod.UserSpecified: acm = BRASATEC.Data.Conjoint.AttributeCodingMethod.UserSpecified; break;
                    case AttributeCodingMethod.Excluded: acm = BRASATEC.Data.Conjoint.AttributeCodingMethod.Excluded; break;
                }

                // Same by-name mapping as for coding; an unrecognised rank order falls back to
                // None.
                BRASATEC.Data.Conjoint.AttributeRankOrder aro = BRASATEC.Data.Conjoint.AttributeRankOrder.None;
                switch (oAttr.RankOrder) {
                    case AttributeRankOrder.None: aro = BRASATEC.Data.Conjoint.AttributeRankOrder.None; break;
                    case AttributeRankOrder.BestToWorst: aro = BRASATEC.Data.Conjoint.AttributeRankOrder.BestToWorst; break;
                    case AttributeRankOrder.WorstToBest: aro = BRASATEC.Data.Conjoint.AttributeRankOrder.WorstToBest; break;
                }

                ((BRASATEC.Data.Conjoint.IAttributeInfo)oV5.AttributeTable).AddAttribute(oAttr.Label, acm, aro);

                // Levels are attached by the loop index iAttr, which assumes the attribute just
                // added sits at that position in the new table. Level order in the v4 array is
                // kept.
                for (Int32 iLevel = 0; iLevel < oAttr.Levels.Length; iLevel++) {
                    ((BRASATEC.Data.Conjoint.IAttributeInfo)oV5.AttributeTable).AddAttributeLevel(
                        iAttr,
                        oAttr.Levels[iLevel].Label,
                        oAttr.Levels[iLevel].Value);
                }
            }
            // Interaction attribute numbers are passed on unchanged, with no one-based shift like
            // the constraints get. A null Interactions array yields no interactions.
            foreach (CBCHBProjectParams_v4_0_0.AttributeInteraction oInt in oV4.AttributeTable.Interactions ?? new CBCHBProjectParams_v4_0_0.AttributeInteraction[0]) {
                ((BRASATEC.Data.Conjoint.IAttributeInfo)oV5.AttributeTable).AddInteraction(oInt.Attribute1, oInt.Attribute2);
            }

            // Tasks
            List<BRASATEC.Data.CBC.CBCData.ChoiceTaskListItem> lstTasks = new List<BRASATEC.Data.CBC.CBCData.ChoiceTaskListItem>();
            // Tasks has no null fallback, so a missing task list cannot be converted.
            foreach (CBCHBProjectParams_v4_0_0.ChoiceTaskListClass.ChoiceTaskListItem ctl in oV4.TaskList.Tasks) {
                // The v4 item already stores the v5 task-type enum. The switch keeps Choice and
                // FixedUnique as they are, and any other value becomes Choice.
                BRASATEC.Data.CBC.ChoiceTaskType ctt = BRASATEC.Data.CBC.ChoiceTaskType.Choice;
                switch (ctl.TaskType) {
                    case BRASATEC.Data.CBC.ChoiceTaskType.Choice: ctt = BRASATEC.Data.CBC.ChoiceTaskType.Choice; break;
                    case BRASATEC.Data.CBC.ChoiceTaskType.FixedUnique: ctt = BRASATEC.Data.CBC.ChoiceTaskType.FixedUnique; break;
                }

                lstTasks.Add(new BRASATEC.Data.CBC.CBCData.ChoiceTaskListItem() {
                    TaskLabel = ctl.TaskLabel,
                    TaskType = ctt,
                    IncludeTask = ctl.IncludeTask
                });
            }
            // The task array is assigned once, after the loop, so a failure part-way through
            // leaves TaskInfoList at whatever the v5 constructor set.
            oV5.CBCData.TaskInfoList = lstTasks.ToArray();

            ((BRASATEC.Application.Setting<int>)oV5.NumBurnInIterations).Value = oV4.NumBurnInIterations;
            ((BRASATEC.Application.Setting<int>)oV5.NumSavedDraws).Value = oV4.NumSavedDraws;
            ((BRASATEC.Application.Setting<int>)oV5.SkipDraw).Value = oV4.SkipDraw;
            ((BRASATEC.Application.Setting<int>)oV5.SkipLog).Value = oV4.SkipLog;
            oV5.SaveDraws.Value = oV4.SaveDraws;
            ((BRASATEC.Application.Setting<double>)oV5.TaskWeight).Value = oV4.TaskWeight;
            oV5.EstimateNoneIfPresent.Value = oV4.EstimateNoneIfPresent;

            // Constraints
            oV5.ConstraintList.Enabled = oV4.ConstraintList.Enabled;
            // The enabled flag is copied separately from the list, so an enabled list with no
            // constraints carries over as enabled and empty.
            foreach (CBCHBProjectParams_v4_0_0.Constraint oConstraint in oV4.ConstraintList.Constraints ?? new CBCHBProjectParams_v4_0_0.Constraint[0]) {
                // CType comes from each subclass constructor rather than from the file, so after
                // deserialization it always matches the concrete class. This makes the as-casts
                // below yield non-null values.
                switch (oConstraint.CType) {
                    case CBCHBProjectParams_v4_0_0.ConstraintType.Level:
                        // The v4 numbers are one-based and v5 takes zero-based ones. For example,
                        // Attribute 2 with levels 1 and 3 becomes 1, 0 and 2. The Comparator
                        // stored on a level constraint is not passed on.
                        LevelConstraint cLevel = oConstraint as LevelConstraint;
                        ((BRASATEC.Data.CBC.IConstraintInfo)oV5.ConstraintList).AddLevelConstraint(
                            cLevel.Attribute - 1,
                            cLevel.Level1 - 1,
                            cLevel.Level2 - 1);
                        break;
                    case CBCHBProjectParams_v4_0_0.ConstraintType.LinearZero:
                        // The comparator is mapped by name, and any value outside the two cases
                        // stays GreaterThan.
                        LinearZeroConstraint cLZero = oConstraint as LinearZeroConstraint;
                        BRASATEC.Data.CBC.ConstraintComparator ccLZero = BRASATEC.Data.CBC.ConstraintComparator.GreaterThan;
                        switch (cLZero.Comparator) {
                            case CBCHBProjectParams_v4_0_0.ConstraintComparator.GreaterThan:
                                ccLZero = BRASATEC.Data.CBC.ConstraintComparator.GreaterThan;
                                break;
                            case CBCHBProjectParams_v4_0_0.ConstraintComparator.LessThan:
                                ccLZero = BRASATEC.Data.CBC.ConstraintComparator.LessThan;
                                break;
                        }

                        ((BRASATEC.Data.CBC.IConstraintInfo)oV5.ConstraintList).AddLinearZeroConstraint(
                            cLZero.Attribute - 1,
                            ccLZero);
                        break;
                    case CBCHBProjectParams_v4_0_0.ConstraintType.TwoLinears:
                        // Both attribute numbers drop by one, so Attribute1 1 and Attribute2 3
                        // become 0 and 2, with the mapped comparator passed between them.
                        CBCHBProjectParams_v4_0_0.TwoLinearsConstraint cTwo = oConstraint as CBCHBProjectParams_v4_0_0.TwoLinearsConstraint;
                        BRASATEC.Data.CBC.ConstraintComparator ccTwo = BRASATEC.Data.CBC.ConstraintComparator.GreaterThan;
                        switch (cTwo.Comparator) {
                            case CBCHBProjectParams_v4_0_0.ConstraintComparator.GreaterThan:
                                ccTwo = BRASATEC.Data.CBC.ConstraintComparator.GreaterThan;
                                break;
                            case CBCHBProjectParams_v4_0_0.ConstraintComparator.LessThan:
                                ccTwo = BRASATEC.Data.CBC.ConstraintComparator.LessThan;
                                break;
                        }

                        ((BRASATEC.Data.CBC.IConstraintInfo)oV5.ConstraintList).AddTwoLinearsConstraint(
                            cTwo.Attribute1 - 1,
                            ccTwo,
                            cTwo.Attribute2 - 1);
                        break;
                }
            }

            // Respondent Filters
            oV5.RespondentFilterList.Enabled = oV4.RespondentFilterList.Enabled;
            // Filter variables and compare values are passed through unchanged, with no one-based
            // shift. A null Filters array yields no filters.
            foreach (CBCHBProjectParams_v4_0_0.RespondentFilter rf in oV4.RespondentFilterList.Filters ?? new CBCHBProjectParams_v4_0_0.RespondentFilter[0]) {
                // Each of the six comparators maps to its v5 namesake, and an unrecognised value
                // becomes Equal.
                BRASATEC.Data.RespondentFilterComparator rfc = BRASATEC.Data.RespondentFilterComparator.Equal;
                switch (rf.Comparator) {
                    case CBCHBProjectParams_v4_0_0.RespondentFilterComparator.Equal: rfc = BRASATEC.Data.RespondentFilterComparator.Equal; break;
                    case CBCHBProjectParams_v4_0_0.RespondentFilterComparator.NotEqual: rfc = BRASATEC.Data.RespondentFilterComparator.NotEqual; break;
                    case CBCHBProjectParams_v4_0_0.RespondentFilterComparator.GreaterThan: rfc = BRASATEC.Data.RespondentFilterComparator.GreaterThan; break;
                    case CBCHBProjectParams_v4_0_0.RespondentFilterComparator.LessThan: rfc = BRASATEC.Data.RespondentFilterComparator.LessThan; break;
                    case CBCHBProjectParams_v4_0_0.RespondentFilterComparator.GreaterThanOrEqual: rfc = BRASATEC.Data.RespondentFilterComparator.GreaterThanOrEqual; break;
                    case CBCHBProjectParams_v4_0_0.RespondentFilterComparator.LessThanOrEqual: rfc = BRASATEC.Data.RespondentFilterComparator.LessThanOrEqual; break;
                }

                oV5.RespondentFilterList.AddRespondentFilter(
                    rf.Variable,
                    rfc,
                    rf.CompareValue);
            }

            // Other
            switch (oV4.VariableCoding) {
                // A coding value other than Dummy or Effects leaves the v5 object's VariableCoding
                // as its constructor set it.
                case VariableCodingEnum.Dummy: oV5.VariableCoding = BRASATEC.Data.VariableCodingMethod.Dummy; break;
                case VariableCodingEnum.Effects: oV5.VariableCoding = BRASATEC.Data.VariableCodingMethod.Effects; break;
            }

            ((BRASATEC.Application.Setting<int>)oV5.PriorDegreesOfFreedom).Value = oV4.PriorDegreesOfFreedom;
            ((BRASATEC.Application.Setting<double>)oV5.PriorVariance).Value = oV4.PriorVariance;
            oV5.PriorCovarianceMatrix.Enabled = oV4.PriorCovarianceMatrix.Enabled;
            // Only the array reference is assigned, so both objects share the same jagged array
            // and an edit through either is seen by both.
            oV5.PriorCovarianceMatrix.Matrix = oV4.PriorCovarianceMatrix.Matrix;
            ((BRASATEC.Application.Setting<int>)oV5.RandomSeed).Value = oV4.RandomSeed;

            oV5.Notes = oV4.Notes;

            return oV5;
        }



        /*
         * Attributes
         */
        public class AttributeLevel {
            public string Label { get; set; }

            /// <summary>
            /// Passed on as each level's value when the attribute is rebuilt in v5.
            /// </summary>
            public double Value { get; set; }
        }

        public enum AttributeCodingMethod {
            PartWorth,
            Linear,
            UserSpecified,
            Excluded
        }

        public enum AttributeRankOrder {
            None,
            BestToWorst,
            WorstToBest
        }

        public class Attribute {
            /// <summary>
            /// The position of each level in this array becomes its index in the v5 attribute, and
            /// level constraints refer to it one-based.
            /// </summary>
            public CBCHBProjectParams_v4_0_0.AttributeLevel[] Levels { get; set; }

            public String Label { get; set; }

            public CBCHBProjectParams_v4_0_0.AttributeCodingMethod CodingMethod { get; set; }

            public CBCHBProjectParams_v4_0_0.AttributeRankOrder RankOrder { get; set; }
        }

        public class AttributeInteraction {
            /// <summary>
            /// These numbers reach v5 exactly as stored, unlike constraint attribute numbers.
            /// </summary>
            public int Attribute1 { get; set; }

            public int Attribute2 { get; set; }
        }

        public class AttributeTableClass {

            public CBCHBProjectParams_v4_0_0.Attribute[] Attributes { get; set; }

            public CBCHBProjectParams_v4_0_0.AttributeInteraction[] Interactions { get; set; }
        }


        /*
         *  Choice Task List
         */
        public class ChoiceTaskListClass {
            public class ChoiceTaskListItem {
                public String TaskLabel;
                /// <summary>
                /// Stored with the v5 enum type already, so conversion only narrows it to Choice or
                /// FixedUnique.
                /// </summary>
                public BRASATEC.Data.CBC.ChoiceTaskType TaskType;
                public Boolean IncludeTask;
            }


            public CBCHBProjectParams_v4_0_0.ChoiceTaskListClass.ChoiceTaskListItem[] Tasks { get; set; }
        }


        /*
         * Constraint list
         */
        public enum ConstraintComparator {
            /// <summary>
            /// LessThan is declared first, so it is the enum's zero default. Linear-zero and
            /// two-linears constraints whose comparator is never set therefore carry LessThan.
            /// </summary>
            LessThan,
            GreaterThan
        }
        public enum ConstraintType {
            Level,
            LinearZero,
            TwoLinears
        }

        /// <summary>
        /// These declarations let the serializer write and read the derived constraint types
        /// through the abstract Constraint array, tagging each element with its concrete type.
        /// </summary>
        [XmlInclude(typeof(LevelConstraint))]
        [XmlInclude(typeof(LinearZeroConstraint))]
        [XmlInclude(typeof(TwoLinearsConstraint))]
        public abstract class Constraint {
            /// <summary>
            /// Set only by subclass constructors; no other member writes it.
            /// </summary>
            protected CBCHBProjectParams_v4_0_0.ConstraintType enumType;
            /// <summary>
            /// The type is not stored in the file, because XmlInclude already records the concrete
            /// class and the constructor restores this value.
            /// </summary>
            [XmlIgnore]
            public CBCHBProjectParams_v4_0_0.ConstraintType CType { get { return this.enumType; } }
            public CBCHBProjectParams_v4_0_0.ConstraintComparator Comparator { get; set; }
        }

        public class LevelConstraint : Constraint {
            public LevelConstraint() {
                this.enumType = CBCHBProjectParams_v4_0_0.ConstraintType.Level;
                // This comparator is fixed at GreaterThan here, but the conversion never reads it
                // for level constraints.
                this.Comparator = CBCHBProjectParams_v4_0_0.ConstraintComparator.GreaterThan;
            }

            public Int32 Attribute { get; set; }
            /// <summary>
            /// One-based level numbers within the one-based Attribute, each lowered by one when
            /// converted.
            /// </summary>
            public Int32 Level1 { get; set; }
            public Int32 Level2 { get; set; }
        }

        public class LinearZeroConstraint : Constraint {
            public LinearZeroConstraint() {
                this.enumType = CBCHBProjectParams_v4_0_0.ConstraintType.LinearZero;
            }

            /// <summary>
            /// One-based attribute number; for example 1 becomes attribute index 0 in v5.
            /// </summary>
            public int Attribute { get; set; }
        }

        public class TwoLinearsConstraint : Constraint {
            public TwoLinearsConstraint() {
                this.enumType = CBCHBProjectParams_v4_0_0.ConstraintType.TwoLinears;
            }

            public Int32 Attribute1 { get; set; }
            /// <summary>
            /// Both one-based and both lowered by one on conversion; the Comparator from the base
            /// class goes between them.
            /// </summary>
            public Int32 Attribute2 { get; set; }
        }

        public class ConstraintListClass {
            public CBCHBProjectParams_v4_0_0.Constraint[] Constraints { get; set; }

            /// <summary>
            /// Copied on its own, independent of whether Constraints is null or empty.
            /// </summary>
            public bool Enabled { get; set; }
        }


        /*
         * Respondent Filter List
         */
        public enum RespondentFilterComparator {
            Equal,
            NotEqual,
            GreaterThan,
            LessThan,
            GreaterThanOrEqual,
            LessThanOrEqual
        }

        public class RespondentFilter {
            /// <summary>
            /// Passed to v5 as is, without the one-based shift applied to constraint attributes.
            /// </summary>
            public int Variable { get; set; }

            public CBCHBProjectParams_v4_0_0.RespondentFilterComparator Comparator { get; set; }

            public double CompareValue { get; set; }
        }

        // Respondent Filters
        public class RespondentFilterListClass {
            public CBCHBProjectParams_v4_0_0.RespondentFilter[] Filters { get; set; }

            /// <summary>
            /// Copied on its own, like the constraint list's flag.
            /// </summary>
            public bool Enabled { get; set; }
        }


        /*
         * Variable coding method
         */
        public enum VariableCodingEnum {
            /// <summary>
            /// Effects is the zero value, so it is both the enum default and the field
            /// initializer's choice.
            /// </summary>
            Effects,
            Dummy
        }

        /*
         * Prior covariance matrix
         */
        public class PriorCovarianceMatrixClass {
            /// <summary>
            /// A jagged array whose rows may differ in length. Its shape is not checked here, and
            /// the conversion shares it with v5 by reference.
            /// </summary>
            public double[][] Matrix { get; set; }

            public bool Enabled { get; set; }
        }
    }
}
