/*
 * Enums for a variable's data type and for how variables are coded: none, effects, dummy or full
 * dummy.
 */
namespace BRASATEC.Data
{
    public enum VariableDataType
    {
        Categorical,
        Continuous,
		UserSpecifiedContinuous
    }

	public enum VariableCodingMethod
    {
        None,
        Effects,
        Dummy,
        DummyFull
    }
}
