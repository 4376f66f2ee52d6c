/*
 * Ids for point property rows. PointPropertiesHandler registers Name, Color and ShowCoordinates
 * here.
 */
namespace Geometry.Core.Edit
{
    public class PointPropertyId
    {
        public const int Name = 0;
        public const int Color = 1;
        public const int ShowCoordinates = 2;
        public const int Angle = 3;
        public const int ShowAngleValue = 4;
        public const int Style = 5;
        public const int AngleMarksCount = 6;
    }
}
