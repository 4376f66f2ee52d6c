/*
 * Event data for a construction tool's lifecycle. It pairs a stage (complete, reset, activate or
 * deactivate) with the id of the tool concerned, and both are fixed at construction.
 */
using System;

using Geometry.Core.Player;

namespace Geometry.Core.Events
{
    public class GraphControllerEventArgs : EventArgs
    {
        public enum Stage
        {
            COMPLETE, RESET, ACTIVATE, DEACTIVATE
        }

        private readonly ConstructionToolId miToolId;

        public Stage ActiveStage { get; private set; }

        public GraphControllerEventArgs(Stage stage, ConstructionToolId toolId)
        {
            ActiveStage = stage;

            miToolId = toolId;
        }

        public ConstructionToolId getToolId()
        {
            return miToolId;
        }
    }
}
