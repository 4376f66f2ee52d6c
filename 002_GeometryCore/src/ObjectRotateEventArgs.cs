/*
 * Event data for an object rotation. It gives the stage, either waiting or reset, and the object
 * being rotated; both are read-only after construction.
 */
using System;

using Geometry.Core.Model;

namespace Geometry.Core
{
    public class ObjectRotateEventArgs : EventArgs
    {
        public enum Stage
        {
            Wait, Reset
        };

        public ObjectRotateEventArgs(Stage stage, GraphObject obj)
        {
            RotationStage = stage;
            RotatedObject = obj;
        }

        public Stage RotationStage { get; private set; }
        public GraphObject RotatedObject { get; private set; }
    }
}
