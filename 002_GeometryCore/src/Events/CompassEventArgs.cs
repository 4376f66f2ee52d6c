/*
 * Event data telling which end of a compass moved, along with the compass and the arc it is tied
 * to. All three values are fixed at construction.
 */
using System;

using Geometry.Core.Model;
using Geometry.Core.UI.Objects;

namespace Geometry.Core.Events
{
	public class CompassEventArgs : EventArgs
	{
		public enum Part
		{
			Start,
			End
		}

		private readonly ArcGraphObject mArc;
		private readonly CompassObject mObject;
		private readonly Part part;

		public CompassEventArgs(Part part, CompassObject aObject, ArcGraphObject aArc)
		{
			this.part = part;
			mObject = aObject;
			mArc = aArc;
		}

		public Part MovedPart
		{
			get { return part; }
		}
		public CompassObject getCompass()
		{
			return mObject;
		}

		public ArcGraphObject getArc()
		{
			return mArc;
		}
	}
}
