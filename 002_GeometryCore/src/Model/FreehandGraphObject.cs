/*
 * A stroke drawn through an ordered list of vertices. Each added vertex becomes an owned part and
 * takes the stroke's color and width at the moment it is added.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Model
{
    public class FreehandGraphObject : StrokedGraphObject
    {
        private readonly List<VertexGraphObject> maVertices = new List<VertexGraphObject>();

        public FreehandGraphObject()
        {
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Freehand; }
        }

        public List<VertexGraphObject> Vertices
        {
            get { return maVertices; }
        }

        /// <summary>
        /// Adds the vertex to both Parts and Vertices so the two lists stay in step. Calling
        /// Vertices.Add alone would skip Parts, styling and ownership.
        /// </summary>
        public void AddVertex(VertexGraphObject v)
        {
            Parts.Add(v);
            v.Color = Color;
            v.Width = Width;
            v.Owner = this;
            maVertices.Add(v);
        }

        /// <summary>
        /// Each source vertex is duplicated, so the copy owns its own vertices. They are appended
        /// after any existing ones; a Clone target starts with none.
        /// </summary>
        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            FreehandGraphObject lSource = aSource as FreehandGraphObject;
            List<VertexGraphObject> laVertices = lSource.Vertices;
            if (laVertices != null)
            {
                foreach (VertexGraphObject v in laVertices)
                {
                    VertexGraphObject lVertexGraphObject = new VertexGraphObject();
                    lVertexGraphObject.Copy(v);
                    AddVertex(lVertexGraphObject);
                }
            }
        }

        protected override GraphObject NewInstance()
        {
            return new FreehandGraphObject();
        }
    }
}
