/*
 * Defines a callback signature for a changed parameter and the event data for starting or ending
 * an object edit.
 */
using System;

using Common.Core;
using Geometry.Core.Model;

namespace Geometry.Core.Events
{
    /// <summary>
    /// Reports one parameter change, together with the object and the category that holds the
    /// parameter.
    /// </summary>
    public delegate void ObjectParameterChanged (GraphObject aObject, CategoryMetaData aCategory, ParameterMetaData aParam ) ;

    /// <summary>
    /// Event data for an object edit. It carries the stage, the object, the property category being
    /// edited, a callback to report back through and a point. All of these except the stage are
    /// readonly.
    /// </summary>
    public class ObjectEditorEventArgs : EventArgs
    {
        private readonly IObjectEditorCallback mCallback;
        private readonly GraphObject mObject;
        private readonly CategoryMetaData mCategory;
        private readonly Point mPoint;

        public enum Stage
        {
            Start, End
        };

        public ObjectEditorEventArgs(Stage stage, GraphObject aObject, CategoryMetaData aCategory, IObjectEditorCallback aCallback, Point aPoint)
        {
            EditStage = stage;
            mObject = aObject;
            mCategory = aCategory;
            mCallback = aCallback;
            mPoint = aPoint;
        }

        /// <summary>
        /// The setter is protected, so only a subclass can change the stage after construction.
        /// </summary>
        public Stage EditStage { get; protected set; }

        public GraphObject get_object()
        {
            return mObject;
        }

        public CategoryMetaData getCategory()
        {
            return mCategory;
        }

        public IObjectEditorCallback getCallback()
        {
            return mCallback;
        }

        public Point getPoint()
        {
        	return mPoint;
        }
    }
}
