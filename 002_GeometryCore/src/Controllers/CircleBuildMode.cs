/*
 * Declares a two-value enum that picks how a circle is built: CenterPoint or ThreePoints.
 */
using Common.Core.UI;
using Common.Core.UndoRedo;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Painters;
using Geometry.Core.Undo;

namespace Geometry.Core.Controllers
{
	public enum CircleBuildMode
	{
		CenterPoint,
		ThreePoints
	}
}
