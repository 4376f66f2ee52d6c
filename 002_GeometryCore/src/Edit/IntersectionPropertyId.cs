/*
 * Integer ids for intersection property rows: colour, coordinates switch, marks count and four
 * angle-display switches, numbered from 1.
 */
namespace Geometry.Core.Edit
{
    public class IntersectionPropertyId {

        public const int Color= 1;
        public const int ShowCoordinates = 2;
        public const int MarksCount = 3;

        public const int ShowAngle1 = 4;
        public const int ShowAngle2 = 5;
        public const int ShowAngle3 = 6;
        public const int ShowAngle4 = 7;
    }
}
