/*
 * Integer ids for line property rows. LinePropertiesHandler registers all except Calc_Length,
 * PointStart, PointEnd and PointMidPoint. Its width and equation rows use literal ids outside this
 * set.
 */
namespace Geometry.Core.Edit
{
    public class LinePropertyId
    {
        public const int Color = 0;
        public const int Style = 1;

        public const int ExtensionStyle = 2;
        public const int ExtendStart = 3;
        public const int ExtendEnd = 4;

        public const int ShowLength = 5;

        public const int Calc_Length = 6;
        public const int Calc_Angle = 7;

        public const int PointStart = 8;
        public const int PointEnd = 9;
        public const int MarksCount = 10;
        public const int Calc_Slope = 11;
        public const int ShowMidPoint = 12;
        public const int PointMidPoint = 13;
        public const int Name = 14;
        public const int ShowParallel = 15;
        public const int ShowGolden = 16;
    }
}
