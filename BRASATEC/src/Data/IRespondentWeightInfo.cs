namespace BRASATEC.Data
{
    /// <summary>
    /// Stores a weighting variable index and returns a weight for a respondent's variable array.
    /// </summary>
    public interface IRespondentWeightInfo
    {
        int GetRespondentWeightingVariable();
        bool SetRespondentWeightingVariable(int iVariable);

        double GetRespondentWeight(double[] adVariables);
    }
}
