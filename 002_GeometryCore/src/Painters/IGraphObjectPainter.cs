using System;
using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Painters {
    /// <summary>
    /// This interface defines Painter for a specific GraphObject.
    /// </summary>
    public interface IGraphObjectPainter {
        /// <summary>
        /// Performs drawing of the GraphObject on a target surface.
        /// </summary>
        /// <param name="aObject">Object to be drawn.</param>
        /// <param name="aGraphics">Target surface that provides drawing routine.</param>
        /// <param name="aConverter">Coordinate converter.</param>
        void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter);
    }
}
