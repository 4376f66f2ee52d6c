/*
 * Declares a three-value enum of ellipse creation choices: TwoFoci, TwoFociPoint and
 * CenterMajorAxisPoint.
 */
using Common.Core;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Painters;
using Geometry.Core.Undo;

namespace Geometry.Core.Controllers
{
	public enum EllipseCreationMode
	{
    TwoFoci,
		TwoFociPoint,
		CenterMajorAxisPoint
	}
}
