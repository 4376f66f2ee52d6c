/*
 * Models a segment between two owned vertices, together with parts derived from them: a midpoint,
 * a golden-section point, a length label and a name label, all registered in Parts. CommitChanges
 * first commits the endpoints and then derives every part from their positions, so a change to
 * Start or End appears in the parts only after a commit. Both extension flags default to true,
 * with dotted extensions. The displayed name falls back to the endpoint names unless a custom name
 * is stored.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Model.Connections;
using Geometry.Core.Painters;

namespace Geometry.Core.Model
{
	public class LineGraphObject : StrokedGraphObject
	{
		private bool mbEndExtended = true;

		private LabelGraphObject mLengthLabel;
		private VertexGraphObject mMidPoint;
		private VertexGraphObject _goldenSectionPoint;

		/// <summary>
		/// Start, End, the midpoint and the golden-section point are owned by this line. The two
		/// labels are added to Parts without an owner.
		/// </summary>
		public LineGraphObject()
		{
			mStart = new VertexGraphObject();
			mStart.Owner = this;
			Parts.Add(mStart);

			mEnd = new VertexGraphObject();
			mEnd.Owner = this;
			Parts.Add(mEnd);

			mExtensionStyle = LineStyle.Dot;

			mMidPoint = new VertexGraphObject();
			mMidPoint.Owner = this;
			mMidPoint.Name = string.Empty;
			mMidPoint.ShowCoordinates = false;
			Parts.Add(mMidPoint);

			_goldenSectionPoint = new VertexGraphObject();
			_goldenSectionPoint.Owner = this;
			_goldenSectionPoint.Name = string.Empty;
			_goldenSectionPoint.ShowCoordinates = false;
			Parts.Add(_goldenSectionPoint);

			mLengthLabel = new LabelGraphObject();
			Parts.Add(mLengthLabel);

			_nameLabel = new LabelGraphObject();
			Parts.Add(_nameLabel);

			ShowParallelMarks = false;
		}

		private bool mbStartExtended = true;
		private string _name = string.Empty;
		/// <summary>
		/// Replacing Start or End through these setters leaves Parts untouched, so Parts still
		/// holds the vertices created in the constructor.
		/// </summary>
		public VertexGraphObject Start
		{
			get { return mStart; }
			set { mStart = value; }
		}

		public VertexGraphObject End
		{
			get { return mEnd; }
			set { mEnd = value; }
		}

		private VertexGraphObject mEnd;
		public VertexGraphObject MidPoint { get { return mMidPoint; } }

		public VertexGraphObject GoldenSectionPoint
		{
			get { return _goldenSectionPoint; }
		}

		public bool IsStartExtended
		{
			get { return mbStartExtended; }
			set { mbStartExtended = value; }
		}

		public bool IsEndExtended
		{
			get { return mbEndExtended; }
			set { mbEndExtended = value; }
		}

		LineStyle mExtensionStyle;

		VertexGraphObject mStart;
		public LineStyle ExtensionStyle
		{
			get { return mExtensionStyle; }
			set { mExtensionStyle = value; }
		}

		private bool mbShowLength;
		private bool mbShowMidpoint;
		private bool _showGoldenSection;

		/// <summary>
		/// Recomputes the length label only when the value actually changes.
		/// </summary>
		public bool ShowLength
		{
			get { return mbShowLength; }
			set
			{
				if (mbShowLength != value)
				{
					mbShowLength = value;
					recalcLength();
				}
			}
		}

		public bool ShowMidPoint
		{
			get { return mbShowMidpoint; }
			set { mbShowMidpoint = value; }
		}

		public bool ShowGoldenSectionPoint
		{
			get { return _showGoldenSection; }
			set { _showGoldenSection = value; }
		}

		public bool ShowParallelMarks { get; set; }

		public LabelGraphObject LengthLabel
		{
			get { return mLengthLabel; }
		}

		private LabelGraphObject _nameLabel;
		public LabelGraphObject NameLabel 
		{
			get { return _nameLabel; }
		}

		/// <summary>
		/// The getter returns the custom name if one is set, otherwise Start.Name + End.Name; for
		/// example, "A" and "B" give "AB". The setter stores only values that differ from the
		/// current Name, so assigning the derived "AB" leaves no custom name. Null becomes empty.
		/// </summary>
		public override string Name
		{
			get
			{
				return _name.Length > 0 ? _name : (Start.Name + End.Name);
			}
			set
			{
				if (value != Name)
				{
					_name = value != null
						? value
						: string.Empty;
				}
			}
		}

		/// <summary>
		/// Gives direct access to the stored custom name, without Name's comparison or null
		/// handling.
		/// </summary>
		public string CustomName
		{
			get { return _name; }
			set { _name = value; }
		}

		public bool HasCustomName
		{
			get { return _name.Length > 0; }
		}

		/// <summary>
		/// True when a parallel or perpendicular connection lists this line as its dependent
		/// object.
		/// </summary>
		public bool IsAngleFixedByConnection
		{
			get
			{
				if (Connections != null)
					foreach (var connection in Connections)
					{
						if (connection.IsDependentObject(this))
						{
							if (connection.Type == GraphObjectConnectionType.ParallelLines
								|| connection.Type == GraphObjectConnectionType.PerpendicularLines)
								return true;
						}
					}
				return false;
			}
		}

		/// <summary>
		/// Order matters here. The endpoints are committed before anything reads their coordinates,
		/// and calcPreferredLocation must run before the name label copies Start.Label.AxisAngle.
		/// </summary>
		public override void CommitChanges()
		{
			base.CommitChanges();
			Start.CommitChanges();
			End.CommitChanges();

			MidPoint.X = (Start.X + End.X) / 2;
			MidPoint.Y = (Start.Y + End.Y) / 2;
			MidPoint.Visible = ShowMidPoint;
			MidPoint.CommitChanges();

			// The golden-section point lies at distance |SE|/φ from Start, in the direction given
			// by calcSegmentAngle2. For example, a segment of length 10 puts it 10/1.618 ≈ 6.18
			// from Start.
			var lPhi = (1 + Math.Sqrt(5)) / 2;
			var lLength = GeometryTools.pointDistance(Start, End) / lPhi;
			var lAngle = GeometryTools.calcSegmentAngle2(Start, End);
			_goldenSectionPoint.X = Start.X + lLength * Math.Cos(lAngle);
			_goldenSectionPoint.Y = Start.Y + lLength * Math.Sin(lAngle);
			_goldenSectionPoint.Visible = ShowGoldenSectionPoint;
			_goldenSectionPoint.CommitChanges();

			recalcLength();
			calcPreferredLocation(Start.Label);
			calcPreferredLocation(End.Label);
			calcPreferredLocation(mLengthLabel);
			calcPreferredLocation(mMidPoint.Label);
			calcPreferredLocation(_goldenSectionPoint.Label);

			_nameLabel.X = (Start.X + End.X) / 2;
			_nameLabel.Y = (Start.Y + End.Y) / 2;
			_nameLabel.AxisAngle = Start.Label.AxisAngle;
			// Vector decoration applies only when SubType is exactly "vector". The text is the
			// stored custom name, so a line without one shows an empty name label.
			_nameLabel.Decoration = SubType == "vector" ? LabelDecoration.Vector : LabelDecoration.None;
			_nameLabel.Text = _name;
		}

		/// <summary>
		/// Places the label at the midpoint and formats the Euclidean length through the shared
		/// CoordinateConverter; for example, (0,0) to (3,4) gives 5 before formatting. When the
		/// length is hidden, the text is empty.
		/// </summary>
		private void recalcLength()
		{
			if (ShowLength)
			{
				mLengthLabel.X = (Start.X + End.X) / 2;
				mLengthLabel.Y = (Start.Y + End.Y) / 2;
				double ldDiffX = End.X - Start.X;
				double ldDiffY = End.Y - Start.Y;
				double ldDist = Math.Sqrt(ldDiffX * ldDiffX + ldDiffY * ldDiffY);
				mLengthLabel.Text = FormatterUtil.formatUnitsDistance(ldDist, CoordinateConverter.Instance);
			}
			else
			{
				mLengthLabel.Text = string.Empty;
			}
		}

		/// <summary>
		/// Chooses AxisAngle 315 when the line's angle lies in [0, π/2) within EPSILON, and 45
		/// otherwise. The choice depends only on the line, so every label passed in gets the same
		/// value.
		/// </summary>
		private void calcPreferredLocation(LabelGraphObject aLabel)
		{
			LineEquation lLine = GeometryTools.lineEquation(Start.X, Start.Y, End.X, End.Y);
			double ldAngle = lLine.Angle;
			if (ldAngle >= -GeometryTools.EPSILON
				&& ldAngle < Math.PI / 2 - GeometryTools.EPSILON)
			{
				aLabel.AxisAngle = 315;
			}
			else
			{
				aLabel.AxisAngle = 45;
			}
		}

		public override GraphObjectType Type
		{
			get { return GraphObjectType.Line; }
		}

		#region clone

		/// <summary>
		/// Start and End are copied before Name, so the Name setter compares against the copied
		/// endpoint names; a derived source name is therefore not stored as a custom name when this
		/// line had none. recalcLength runs at the end because the ShowLength setter skips it when
		/// the flag does not change.
		/// </summary>
		public override void Copy(GraphObject aSource)
		{
			base.Copy(aSource);

			LineGraphObject lLine = aSource as LineGraphObject;
			Start.Copy(lLine.Start);
			End.Copy(lLine.End);
			MidPoint.Copy(lLine.MidPoint);
			GoldenSectionPoint.Copy(lLine.GoldenSectionPoint);
			IsStartExtended = lLine.IsStartExtended;
			IsEndExtended = lLine.IsEndExtended;
			ExtensionStyle = lLine.ExtensionStyle;
			ShowLength = lLine.ShowLength;
			ShowMidPoint = lLine.ShowMidPoint;
			ShowGoldenSectionPoint = lLine.ShowGoldenSectionPoint;
			Name = lLine.Name;
			ShowParallelMarks = lLine.ShowParallelMarks;
			recalcLength();
		}

		/// <summary>
		/// Builds a new list of the six labels; base.Labels is not included.
		/// </summary>
		public override List<GraphObject> Labels
		{
			get
			{
				var lList = new List<GraphObject>();
				lList.Add(Start.Label);
				lList.Add(End.Label);
				lList.Add(mLengthLabel);
				lList.Add(MidPoint.Label);
				lList.Add(_goldenSectionPoint.Label);
				lList.Add(_nameLabel);
				return lList;
			}
		}

		protected override GraphObject NewInstance()
		{
			return new LineGraphObject();
		}

		#endregion
	}
}
