/*
 * Holds one archive fragment, an id with a start and end time, serialized to XML under the type
 * name ArchiveFragment.
 */
using System;
using System.Xml.Serialization;

namespace Core.Helpers.ArchiveTimeline.ArchiveFragments
{
    [XmlType(TypeName = "ArchiveFragment")]
    public class ArchiveFragment : IComparable<ArchiveFragment>
    {
        public Guid Id;

        public DateTime FromTime;

        public DateTime ToTime;

        public int CompareTo(ArchiveFragment other)
        {
            if (other == null)
            {
                return 1;
            }

            // Same id means equal for sorting whatever the times; otherwise only FromTime orders,
            // so ToTime never affects position.
            if (Id == other.Id)
            {
                return 0;
            }

            return FromTime.CompareTo(other.FromTime);
        }

        public bool TimeBoundsEquals(ArchiveFragment other)
        {
            return FromTime == other.FromTime && ToTime == other.ToTime;
        }

        /// <summary>
        /// Equality ignores Id: two fragments with the same bounds are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ArchiveFragment other)
            {
                return FromTime == other.FromTime && ToTime == other.ToTime;
            }

            return false;
        }
    }
}
