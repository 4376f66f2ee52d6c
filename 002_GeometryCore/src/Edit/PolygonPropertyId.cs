/*
 * Ids for polygon property rows. Calc_ ids mark read-only metrics. PointStart and SideStart stand
 * apart at 20 and 40.
 */
namespace Geometry.Core.Edit
{
    public class PolygonPropertyId
    {
        public const int Calc_Area = 0;
        public const int Calc_Perimeter = 1;
        public const int Color = 2;
        public const int Style = 3;
        public const int Calc_Type = 4;
        public const int FillAlpha = 5;
        public const int VertexControl = 6;
        public const int Name = 7;

        public const int PointStart = 20;

        public const int SideStart = 40;
    }
}
