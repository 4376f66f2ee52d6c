/*
 * Serves perpendicular, parallel and tangent line connections through ConnectionHandler, with
 * three flags choosing which kind is matched and created. While an object is edited, its dependent
 * connections are switched off; they are switched back on and recomputed when the edit ends. A
 * template, if it is a tangent connection, passes its from-start-point setting to each new tangent
 * connection.
 */
using System;

using Geometry.Core.Model;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Controllers.Connections {
    public class LinesConnectionHandler : ConnectionHandler
    {
        /// <summary>
        /// Read only when a tangent connection is created; the other types ignore it.
        /// </summary>
        private GraphObjectConnection mTemplate;
        private bool mbParallel;
        private bool mbPerpendicular;
        private bool mbTangent;

        public LinesConnectionHandler()
        {
        }

        public bool getIsPerpendicular()
        {
            return mbPerpendicular;
        }

        public void setIsPerpendicular(bool abValue)
        {
            mbPerpendicular = abValue;
        }

        public bool getIsParallel()
        {
            return mbParallel;
        }

        public void setIsParallel(bool abValue)
        {
            mbParallel = abValue;
        }

        public bool getIsTangent()
        {
            return mbTangent;
        }

        public void setIsTangent(bool abValue)
        {
            mbTangent = abValue;
        }

        public GraphObjectConnection getTemplate()
        {
            return mTemplate;
        }

        public void setTemplate(GraphObjectConnection aValue)
        {
            mTemplate = aValue;
        }

        /// <summary>
        /// Turns off the connections that depend on aObject for the length of the edit;
        /// EndObjectChange turns them back on and recalculates them.
        /// </summary>
        public override void BeginObjectChange(GraphObject aObject)
        {
            base.BeginObjectChange(aObject);
            EnableConnections(aObject, false);
        }

        public override void EndObjectChange(GraphObject aObject)
        {
            base.EndObjectChange(aObject);
            EnableConnections(aObject, true, true);
        }

        /// <summary>
        /// Flags are tested in the order perpendicular, parallel, tangent. With no flag set, any of
        /// the three line types counts as similar, so a call with a null master breaks whichever of
        /// them the target has.
        /// </summary>
        protected override bool IsSimilarConnection(GraphObjectConnection aConnection) 
        {
            if (getIsPerpendicular() && aConnection.Type == GraphObjectConnectionType.PerpendicularLines) 
            {
                return true;
            } 
            if (getIsParallel() && aConnection.Type == GraphObjectConnectionType.ParallelLines) 
            {
                return true;
            } 
            if (getIsTangent() && aConnection.Type == GraphObjectConnectionType.TangentLine) 
            {
                return true;
            } 
            if (!getIsParallel() && !getIsPerpendicular() && !getIsTangent())
            {
                return aConnection.Type == GraphObjectConnectionType.PerpendicularLines
                    || aConnection.Type == GraphObjectConnectionType.ParallelLines
                    || aConnection.Type == GraphObjectConnectionType.TangentLine;
            }
            return false;
        }

        /// <summary>
        /// When several flags are set, perpendicular wins over parallel and parallel over tangent;
        /// with no flag set the result is null.
        /// </summary>
        protected override GraphObjectConnection CreateConnection(GraphObject aMasterObject)
        {
            if (getIsPerpendicular())
            {
                return new PerpendicularLinesConnection();
            }
            else if (getIsParallel())
            {
                return new ParallelLinesConnection();
            }
            else if (getIsTangent())
            {
                TangentLineConnection con = new TangentLineConnection();
                if (getTemplate() as TangentLineConnection != null)
                {
                    con.setFromStartPoint((getTemplate() as TangentLineConnection).getFromStartPoint());
                }
                return con;
            }

            return null;
        }
    }
}
