using System;
using System.IO;
using BRASATEC.Application;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Data.HierarchicalBayes;

namespace CBCHBWin.CBCHBProject
{
    /// <summary>
    /// The codes the build server and the engine block take: each is the member's number in its
    /// enumeration.
    /// </summary>
    public static class CBCBuildHelpers
    {
        public static Int16 ConvertCodingMethod(AttributeCodingMethod coding) { return Convert.ToInt16(coding); }
        public static Int16 ConvertRankOrder(AttributeRankOrder order) { return Convert.ToInt16(order); }
        public static Int16 ConvertNoneOption(ChoiceTaskNoneOption none) { return Convert.ToInt16(none); }
        public static Int16 ConvertDualNoneResponse(DualNoneResponse response) { return Convert.ToInt16(response); }
        public static Int16 ConvertVariableCoding(BRASATEC.Data.VariableCodingMethod coding) { return Convert.ToInt16(coding); }
        public static Int16 ConvertConstraintType(ConstraintType type) { return Convert.ToInt16(type); }
        public static Int16 ConvertMemoryScheme(MemoryManagementScheme scheme) { return Convert.ToInt16(scheme); }
        public static Int16 ConvertGraphData(GraphData graph) { return Convert.ToInt16(graph); }
    }

    /// <summary>
    /// The restart file the engine leaves: its first line holds the numbers of respondents,
    /// parameters, covariates and iterations, separated by spaces.
    /// </summary>
    public static class RestartFile
    {
        public static bool Read(string strFile, ref int iRespondents, ref int iParameters, ref int iCovariates, ref int iIterations)
        {
            string[] astrValues;
            using (StreamReader reader = new StreamReader(strFile))
                astrValues = (reader.ReadLine() ?? string.Empty).Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int[] aiValues = new int[4];
            if (astrValues.Length < 4)
                return false;
            for (int i = 0; i < 4; i++)
                if (!int.TryParse(astrValues[i], out aiValues[i]))
                    return false;
            iRespondents = aiValues[0];
            iParameters = aiValues[1];
            iCovariates = aiValues[2];
            iIterations = aiValues[3];
            return true;
        }
    }
}
