/*
 * Seedable random source; maximums default to Int32.MaxValue and 1.
 */
using System;

namespace BRASATEC.Data
{
	public interface IRandomNumberGenerator
	{
		void Seed(Int32 iSeed);
		Int32 NextInt32(Int32 iMax = Int32.MaxValue);
		Double NextDouble(Double dMax = 1);
	}
}
