namespace BRASATEC.Data
{
    /// <summary>
    /// Available methods of coding variables.
    /// </summary>
    public enum VariableCodings
    {
        /// <summary>
        /// Zero value, so this is the default coding.
        /// </summary>
        None,
        Effects,
        Dummy
    }
}
