/*
 * Shows text computed from a template for a connected object, through a label that follows an
 * owned Origin vertex. Setting TemplateText tokenizes the template. CommitChanges then formats the
 * tokens against the second object of a MetricLabel connection and copies the result into the
 * label. Setting the text color also sets the label color.
 */
using System.Collections.Generic;

using Geometry.Core.Formatters;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Model
{
	public class MetricLabelGraphObject : StyledTextGraphObject
	{
		private readonly LabelGraphObject mLabel;
		private readonly VertexGraphObject mOrigin;
		private TokenizedString mTokenized;
		private string msTemplateText;

		public MetricLabelGraphObject()
		{
			mOrigin = new VertexGraphObject();
			mOrigin.Owner = this;
			Parts.Add(mOrigin);

			mLabel = new LabelGraphObject();
			Parts.Add(mLabel);
		}

		public override GraphObjectType Type
		{
			get { return GraphObjectType.MetricLabel; }
		}

		public VertexGraphObject Origin
		{
			get { return mOrigin; }
		}

		/// <summary>
		/// Null becomes empty. Every assignment tokenizes the template again, so Copy rebuilds the
		/// tokens as well.
		/// </summary>
		public string TemplateText
		{
			get { return msTemplateText; }
			set
			{
				msTemplateText = value != null ? value : string.Empty;
				mTokenized = new TokenizedString(msTemplateText);
			}
		}

		public override uint TextColor
		{
			get { return base.TextColor; }
			set
			{
				base.TextColor = value;
				mLabel.Color = value;
			}
		}

		public override void CommitChanges()
		{
			base.CommitChanges();

			mLabel.X = Origin.X;
			mLabel.Y = Origin.Y;

			// Text stays unchanged when no template was ever set, when the first connection is not
			// a MetricLabel one, or when that connection has fewer than two objects. Only
			// Connections[0] is inspected.
			if (mTokenized != null)
			{
				GraphObject lGraphObject = null;
				if (Connections.Count > 0
					&& Connections[0].Type == GraphObjectConnectionType.MetricLabel
					&& Connections[0].Objects.Count > 1)
				{
					lGraphObject = Connections[0].Objects[1];
				}
				if (lGraphObject != null)
				{
					Text = FormatterUtil.formatMetrics(mTokenized, lGraphObject);
					mLabel.Text = Text;
				}
			}
		}

		public override void Copy(GraphObject aSource)
		{
			base.Copy(aSource);
			MetricLabelGraphObject lPoint = aSource as MetricLabelGraphObject;
			TemplateText = lPoint.TemplateText;
		}

		public override List<GraphObject> Labels
		{
			get
			{
				var lList = new List<GraphObject>();
				lList.Add(mLabel);
				return lList;
			}
		}

		protected override GraphObject NewInstance()
		{
			return new MetricLabelGraphObject();
		}

	}
}
