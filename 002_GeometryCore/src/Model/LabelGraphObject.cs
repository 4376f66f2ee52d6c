/*
 * A positioned text item: X and Y place it, AxisAngle is an angle that owners set (lines use 45 or
 * 315), and Decoration starts as none. Copy transfers position, text and axis angle on top of the
 * base copy. Owners such as lines and intersection points fill these fields during their own
 * commits.
 */
using Geometry.Core.Painters;

namespace Geometry.Core.Model
{
	public class LabelGraphObject : StrokedGraphObject
	{
		private double mdAngle;
		private double mdX;
		private double mdY;
		private string msText = string.Empty;

		public LabelGraphObject()
		{
			Decoration = LabelDecoration.None;
		}

		public override GraphObjectType Type
		{
			get { return GraphObjectType.Label; }
		}

		public double X
		{
			get { return mdX; }
			set { mdX = value; }
		}

		public double Y
		{
			get { return mdY; }
			set { mdY = value; }
		}

		public string Text
		{
			get { return msText; }
			set { msText = value; }
		}

		public double AxisAngle
		{
			get { return mdAngle; }
			set { mdAngle = value; }
		}

		public LabelDecoration Decoration { get; set; }

		#region clone

		public override void Copy(GraphObject aSource)
		{
			base.Copy(aSource);
			LabelGraphObject lLabel = aSource as LabelGraphObject;
			X = lLabel.X;
			Y = lLabel.Y;
			Text = lLabel.Text;
			AxisAngle = lLabel.AxisAngle;
		}

		protected override GraphObject NewInstance()
		{
			return new LabelGraphObject();
		}

		#endregion
	}
}
