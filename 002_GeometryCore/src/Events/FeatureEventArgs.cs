/*
 * Event data that carries one feature id, which is set once in the constructor and read back
 * through getFeatureId.
 */
using System;
using Geometry.Core.Model;

namespace Geometry.Core.Events
{
    public class FeatureEventArgs : EventArgs
    {

        private readonly FeatureId miFeatureId;

        public FeatureEventArgs( FeatureId aiFeatureId )
        {
            miFeatureId = aiFeatureId;
        }


        public FeatureId getFeatureId()
        {
            return miFeatureId;
        }
    }
}
