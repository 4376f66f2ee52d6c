/*
 * Contract for a controller that takes touch sequences on a GraphPaper. It scores how well a touch
 * hits it, then handles the begin, move and end or cancel of that touch, and raises Change for
 * listeners. Activate, Deactivate and Reset manage its lifetime, while Priority and Options
 * describe how it behaves.
 */
using System;
using Common.Core;
using Geometry.Core.Events;
using Geometry.Core.UI;

namespace Geometry.Core.Controllers {
    /// <summary>
    /// Basic interface for an object that intercepts touch events and can handle them.
    /// </summary>
    public interface IGraphTouchController {

        GraphControllerPriority Priority { get; }
        GraphPaper Paper { get; set; }
        GraphControllerOption Options { get; set; }

        bool IsMultyTouch { get; }
         
         // return score
        double HitTouch(CommonTouchSequence aEvent);

        bool OnTouchBegin(CommonTouchSequence aEvent);

        bool OnTouchMove(CommonTouchSequence aEvent);

        /// <summary>
        /// Takes a single CommonTouch, not a sequence like the touch handlers.
        /// </summary>
        void OnMouseMove(CommonTouch aEvent);

        bool OnTouchEnd(CommonTouchSequence aEvent);

        void OnTouchCancel(CommonTouchSequence aEvent);

        void Activate();

        void Deactivate();

        void Reset();

        /// <summary>
        /// Untyped settings object, so callers must cast it to the type the implementation uses.
        /// </summary>
        object CustomSettings { get; set; }

        #region Events

        event EventHandler<GraphControllerEventArgs> Change;

        #endregion
    } // interface IGraphTouchController


    /// <summary>
    /// Snapping modes for a point: none or to the grid.
    /// </summary>
    public enum PointSnapping {
        None,
        Grid
    }
} // Geometry.Core.Controllers
