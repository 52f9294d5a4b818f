/*
 * Two abstract classes hold integer caps as compile-time constants, which are read through the
 * class name.
 */
namespace BRASATEC.Analysis.CBC.HB
{
    public abstract class CBCHBLimits_v4_0_0
    {
        public const int MaxAttributes = 1000;
        public const int MaxLevelsPerAtt = 1000;
        public const int MaxVariables = 1000;
        public const int MaxTasks = 1000;
        public const int MaxConceptsPerTask = 1000;
        public const int MaxLabRespondents = 250;
        public const int MaxDemoRespondents = 5;
    }

    /// <summary>
    /// Holds only the two respondent caps, with the same values as above; the other caps exist only
    /// in v4_0_0.
    /// </summary>
    public abstract class CBCHBLimits_v5_0_0
    {
        public const int MaxLabRespondents = 250;
        public const int MaxDemoRespondents = 5;
    }
}
