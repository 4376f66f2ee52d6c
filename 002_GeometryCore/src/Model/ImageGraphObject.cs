/*
 * An image placed on the paper, holding raw bytes, an untyped image object, a scale, a frame, a
 * layer placement and a kind; RemoveMap looks for the Map kind. New images sit in the bottom layer
 * with an empty frame and an origin vertex registered as a part.
 */
using System;
using Geometry.Core.Painters;
using Geometry.Core.Controllers;

namespace Geometry.Core.Model
{
	public class ImageGraphObject : GraphObject
	{
		private VertexGraphObject _origin;

		public ImageGraphObject()
		{
			Data = null;
			LayerLocation = GraphLayerLocation.Bottom;
			Frame = new Rectangle(0, 0, 0, 0);
			Kind = ImageKind.Image;

			_origin = new VertexGraphObject();
			_origin.Owner = this;
			Parts.Add(_origin);
		}

		public override GraphObjectType Type
		{
			get { return GraphObjectType.Image; }
		}

		public byte[] Data
		{
			get;
			set;
		}

		public object ImageObject
		{
			get;
			set;
		}

		public VertexGraphObject Origin
		{
			get { return _origin; }
		}

		/// <summary>
		/// Starts at 0 because the constructor does not set it.
		/// </summary>
		public double Scale
		{
			get;
			set;
		}

		public GraphLayerLocation LayerLocation
		{
			get;
			set;
		}

		public Rectangle Frame
		{
			get;
			set;
		}

		public ImageKind Kind
		{
			get;
			set;
		}

		/// <summary>
		/// Beyond the base copy, only Scale, LayerLocation and Kind are copied. Data, ImageObject
		/// and Frame keep this instance's values.
		/// </summary>
		public override void Copy(GraphObject aSource)
		{
			base.Copy(aSource);

			ImageGraphObject source = aSource as ImageGraphObject;
			Scale = source.Scale;
			LayerLocation = source.LayerLocation;
			Kind = source.Kind;
		}

		protected override GraphObject NewInstance()
		{
			return new ImageGraphObject();
		}
	}
}
