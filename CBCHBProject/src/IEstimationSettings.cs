using BRASATEC.Data;

namespace CBCHBWin.CBCHBProject
{
  /// <summary>
  /// Each Get reports the current value together with its default and, for numbers, the allowed min
  /// and max through ref parameters, so a UI can build its controls from one call. Each Set returns
  /// a bool, which callers can check to learn whether the value was taken.
  /// </summary>
  public interface IEstimationSettings
  {
    // burn in
    void GetBurnInIterations(
       ref int iValue, ref int iDefault, ref int iMin, ref int iMax);
    /// <summary>
    /// The result should be checked against the range that GetBurnInIterations reports; a caller
    /// should not assume the value was stored.
    /// </summary>
    bool SetBurnInIterations(int iValue);

    // saved draws
    void GetSavedDraws(
       ref int iValue, ref int iDefault, ref int iMin, ref int iMax);
    bool SetSavedDraws(int iValue);

    // draws skipped
    void GetSkipDraws(
       ref int iValue, ref int iDefault, ref int iMin, ref int iMax);
    bool SetSkipDraws(int iValue);

    // iterations skipped between Graph1 log output
    void GetSkipGraph(ref int iValue, ref int iDefault, ref int iMin, ref int iMax);
    bool SetSkipGraph(int iValue);

    // iterations skipped between Log file output
    void GetSkipLog(ref int iValue, ref int iDefault, ref int iMin, ref int iMax);
    bool SetSkipLog(int iValue);

    // a flag to specify whether or not to save the random draws for each respondent
    void GetSaveRandomDraws(
      ref bool bValue, ref bool bDefault);
    bool SetSaveRandomDraws(bool bValue);

    // task weight
    void GetTaskWeight(
       ref double dValue, ref double dDefault, 
      ref double dMin, ref double dMax);
    bool SetTaskWeight(double dValue);

    // estimate "None" option if present as a new part worth
    void GetEstimateNone(ref bool bValue, ref bool bDefault);
    bool SetEstimateNone(bool bValue);

    /// <summary>
    /// Turns the whole constraint list on or off; individual constraints are not changed.
    /// </summary>
    void GetUseConstraints(
       ref bool bValue, ref bool bDefault);
    bool SetUseConstraints(bool bValue);


    /// <summary>
    /// Turns the whole respondent filter list on or off; individual filters are not changed.
    /// </summary>
    void GetUseRespondentFilter(
     ref bool bValue, ref bool bDefault);
    bool SetUseRespondentFilter(bool bValue);

    // variable coding, either effects or dummy
    void GetVariableCoding(
     ref VariableCodingMethod varcoding,
      ref VariableCodingMethod varcodingDefault);
    bool SetVariableCoding(VariableCodingMethod varcoding);

    // prior degrees of freedom
    void GetPriorDegreesOfFreedom(
       ref int iValue, ref int iDefault, ref int iMin, ref int iMax);
    bool SetPriorDegreesOfFreedom(int iValue);

    // prior variance
    void GetPriorVariance(
       ref double dValue, ref double dDefault, ref double dMin, ref double dMax);
    bool SetPriorVariance(double dValue);

    /// <summary>
    /// Turns the prior covariance matrix on or off; its values are not changed.
    /// </summary>
    void GetUsePriorCovarianceMatrix(
       ref bool bValue, ref bool bDefault);
    bool SetUsePriorCovarianceMatrix(bool bValue);

    // target acceptance
    void GetTargetAcceptance(
       ref double dValue, ref double dDefault, ref double dMin, ref double dMax);
    bool SetTargetAcceptance(double dValue);

    // random seed
    void GetRandomSeed(ref int iValue, ref int iDefault, ref int iMin, ref int iMax);
    bool SetRandomSeed(int iValue);
  }
}
