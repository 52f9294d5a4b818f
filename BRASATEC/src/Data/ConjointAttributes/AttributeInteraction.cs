/*
 * Holds an unordered pair of attribute indices, with the smaller index kept in Attribute1 so that
 * a pair built in either order compares equal. CompareTo orders pairs by Attribute1 and then by
 * Attribute2, and AttributeTable's sort relies on that order.
 */
using System;
using System.Xml.Serialization;

namespace BRASATEC.Data.ConjointAttributes
{
  public class AttributeInteraction : IComparable
  {
    public int Attribute1 { get; set; }
    public int Attribute2 { get; set; }

    /// <summary>
    /// Equality compares the two indices, not references, so two separately built pairs for the
    /// same attributes match, and hash alike. A null pair equals only null.
    /// </summary>
    public static bool Equals(AttributeInteraction ai1, AttributeInteraction ai2)
    {
      if ((object)ai1 == null || (object)ai2 == null) return ((object)ai1 == (object)ai2);
      return (ai1.Attribute1 == ai2.Attribute1 && ai1.Attribute2 == ai2.Attribute2);
    }
    public override bool Equals(object o)
    {
      return Equals(this, o as AttributeInteraction);
    }
    public override int GetHashCode()
    {
      return (Attribute1 * 397) ^ Attribute2;
    }

    public static bool operator ==(AttributeInteraction ai1, AttributeInteraction ai2)
    {
      return Equals(ai1, ai2);
    }
    public static bool operator !=(AttributeInteraction ai1, AttributeInteraction ai2)
    {
      return !(ai1 == ai2);
    }

    public AttributeInteraction()
    {
    }
    /// <summary>
    /// Swaps the arguments when needed so the smaller index comes first, so (5, 2) is stored as 2
    /// and 5. The parameterless constructor and the property setters do no swapping.
    /// </summary>
    public AttributeInteraction(int iAtt1, int iAtt2)
    {
      if (iAtt1 < iAtt2)
      {
        Attribute1 = iAtt1;
        Attribute2 = iAtt2;
      }
      else
      {
        Attribute1 = iAtt2;
        Attribute2 = iAtt1;
      }
    }

    /// <summary>
    /// Ranks (1, 4) before (2, 0), and (2, 3) before (2, 5).
    /// </summary>
    public int CompareTo(object obj)
    {
      AttributeInteraction other = obj as AttributeInteraction;
      if (this.Attribute1 < other.Attribute1) return -1;
      else if (this.Attribute1 > other.Attribute1) return 1;
      else if (this.Attribute2 < other.Attribute2) return -1;
      else if (this.Attribute2 > other.Attribute2) return 1;
      else return 0;
    }
  }
}
