/*
 * Pans and zooms the paper view from touches. One finger drags the view offset, and a quick flick
 * starts an animated scroll. A second finger turns the gesture into a pinch that scales about the
 * logical point first held between the fingers. Touch ids record which finger is which, and all of
 * them are cleared together on touch end or cancel. Touch begin and dragging are refused while the
 * paper view is locked.
 */
using System;
using Geometry.Core.Model;
using Common.Core;
using Geometry.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Selection;

namespace Geometry.Core.Controllers
{
	public class GraphMoveScaleController : BaseDraggingController
	{
		private const Int32 SWIPE_DELAY = 500;
		private const Int32 SWIPE_DURATION = 400;
	    private const Int32 DOUBLE_TAP_DELAY = 200;
		/// <summary>
		/// Zoom limits: minScale picks 80 for isometric dot paper and 1 otherwise, and a pinch
		/// scale outside the range is ignored.
		/// </summary>
		private const Int32 MIN_SCALE = 1;
		private const Int32 MIN_SCALE_ISOMETRIC = 80;
		public const Int32 MAX_SCALE = 250;

		/// <summary>
		/// Smallest screen move, in either axis, that dragTo applies; set to 10 in the constructor.
		/// </summary>
		private readonly double mdMinOffset;
	    private readonly Double mdSwipeMinDistance;
		private Double mdLastScreenX;
		private Double mdLastScreenY;
		/// <summary>
		/// Scale and finger distance when the second finger lands; each pinch step scales from
		/// these, not from the previous step.
		/// </summary>
		private Double mdOriginalScale;
		private Double mdStartOffsetX;
		private Double mdStartOffsetY;
		private Double mdTouchDistance;
		private Int32 miTouchStart;
        private Int32 mnLastTouchTime;
		private Point mptFirstTouch;
        /// <summary>
        /// Logical point under the finger midpoint when the pinch began; it is kept under the
        /// midpoint as the scale changes.
        /// </summary>
        private Point mptPivotPoint;
		private Point mptSecondTouch;
		private long _firstTouchId = -1;
		private long _secondTouchId = -1;
		/// <summary>
		/// Id of the touch followed by base dragging; -1 when there is none.
		/// </summary>
		private long _dragTouchId = -1;

		public GraphMoveScaleController()
		{
			mdSwipeMinDistance = 20;
			mdMinOffset = 10;
		}

	    public static Int32 minScale(GraphPaper paper)
	    {
	        return paper.IsometricDotPaper ? MIN_SCALE_ISOMETRIC : MIN_SCALE;
	    }

		public override Boolean IsMultyTouch
		{
			get { return true; }
		}

		public override Boolean OnTouchBegin(CommonTouchSequence aEvent)
		{
			if (Paper.IsViewLocked)
				return false;
            // The last touch time is updated on every begin, including those forwarded by
            // OnTouchMove, so the 200 ms recenter window runs from the latest of them.
            if ((Environment.TickCount - mnLastTouchTime <= DOUBLE_TAP_DELAY) && this.Paper.ShowAxes && (mptFirstTouch == null))
			{
				Converter.OffsetX = Converter.ScreenWidth/2;
				Converter.OffsetY = Converter.ScreenHeight/2;
			}
            mnLastTouchTime = Environment.TickCount;
			Boolean lbResult = true;

			// Only the first accepted touch goes to base dragging; if the base refuses it, the id
			// stays -1 for the next try.
			if (_dragTouchId == -1)
			{
				lbResult = base.OnTouchBegin(aEvent);
				if (lbResult)
				{
					_dragTouchId = aEvent.Touches[0].Id;
				}
			}

			Paper.ClearHighlight();

			var pChanged = false;

			if (mptFirstTouch == null)
			{
				mptFirstTouch = new Point(aEvent.Touches[0].X, aEvent.Touches[0].Y);
				_firstTouchId = aEvent.Touches[0].Id;

				lbResult = true;
				miTouchStart = Environment.TickCount;
				pChanged = true;
			}
			else if (mptSecondTouch == null)
			{
				mptSecondTouch = new Point(aEvent.Touches[0].X, aEvent.Touches[0].Y);
				_secondTouchId = aEvent.Touches[0].Id;
				lbResult = true;
				pChanged = true;
			}

			// Runs once, when the second finger arrives: fingers at (100, 200) and (300, 200) give
			// distance 200 and a screen pivot (200, 200), which is converted to logical
			// coordinates.
			if (mptFirstTouch != null && mptSecondTouch != null && pChanged)
			{
				mdTouchDistance = GeometryTools.distance(mptFirstTouch.X, mptFirstTouch.Y, mptSecondTouch.X, mptSecondTouch.Y);
				mdOriginalScale = Converter.Scale;
                var pivotPoint = new Point((mptFirstTouch.X + mptSecondTouch.X) / 2, (mptFirstTouch.Y + mptSecondTouch.Y) / 2);
                pivotPoint.X = Converter.ScreenXToLogical(pivotPoint.X);
                pivotPoint.Y = Converter.ScreenYToLogical(pivotPoint.Y);
                mptPivotPoint = pivotPoint;

			}

		    // Fast rendering stays on until OnTouchEnd turns it off.
		    if ( Paper.FastRenderingRequired )
            {
                Paper.UseFastRendering = true;
            }

			return lbResult;
		}

		public override Boolean OnTouchMove(CommonTouchSequence aEvent)
		{
			var pbScaling = false;

			// A move from an unknown finger while only one is held is treated as that finger's
			// begin, so a second finger can join the pinch here.
			if (mptFirstTouch != null && mptSecondTouch == null && aEvent.Touches[0].Id != _firstTouchId)
			{
				this.OnTouchBegin(aEvent);
			}

			if (mptFirstTouch != null && aEvent.Touches[0].Id == _firstTouchId)
			{
				mptFirstTouch.X = aEvent.Touches[0].X;
				mptFirstTouch.Y = aEvent.Touches[0].Y;
				pbScaling = (mptSecondTouch != null);
			}

			if (mptSecondTouch != null && aEvent.Touches[0].Id == _secondTouchId)
			{
				mptSecondTouch.X = aEvent.Touches[0].X;
				mptSecondTouch.Y = aEvent.Touches[0].Y;
				pbScaling = true;
			}

			// Panning runs only for the drag finger and never during a pinch.
			if (aEvent.Touches[0].Id == _dragTouchId && !pbScaling)
			  base.OnTouchMove(aEvent);

			if (pbScaling)
			{
				Double ldNewDistance = GeometryTools.distance(mptFirstTouch.X, mptFirstTouch.Y, mptSecondTouch.X, mptSecondTouch.Y);
				Double ldRatio = (Double) ldNewDistance/mdTouchDistance;
				// Original scale 50 with the distance growing from 200 to 300 gives ratio 1.5 and
				// scale 75; the rounded value is applied only within the limits.
				Double ldScale = Math.Round(mdOriginalScale*ldRatio);

				if (ldScale >= minScale(Paper) && ldScale <= MAX_SCALE)
				{
					if (Converter.Scale != ldScale)
					{
						Converter.Scale = ldScale;

					    var ptCenter = new Point((mptFirstTouch.X + mptSecondTouch.X)/2, (mptFirstTouch.Y + mptSecondTouch.Y)/2);

						// The offsets are set so the stored logical pivot stays under the current
						// finger midpoint at the new scale.
						Converter.OffsetX = ptCenter.X - Converter.PixelScale * mptPivotPoint.X;
						Converter.OffsetY = ptCenter.Y + Converter.PixelScale * mptPivotPoint.Y;
					}
				}
			}

			return true;
		}

		public override Boolean OnTouchEnd(CommonTouchSequence aEvent)
		{
			_dragTouchId = -1;
			// A flick counts only for a one-finger gesture of at most 500 ms that moved more than
			// 20 px from the drag start; its speed is in pixels per millisecond.
			if (mptFirstTouch != null && mptSecondTouch == null)
			{
				Int32 lnDuration = Environment.TickCount - miTouchStart;

				if (lnDuration <= SWIPE_DELAY)
				{
					Double ldDistance = GeometryTools.distance(getDragStartXScreen(), getDragStartYScreen(), aEvent.Touches[0].X, aEvent.Touches[0].Y);

					if (ldDistance > mdSwipeMinDistance)
					{
						Double ldCosA = (aEvent.Touches[0].X - getDragStartXScreen())/ldDistance;
						Double ldSinA = (aEvent.Touches[0].Y - getDragStartYScreen())/ldDistance;

						animateShift(ldCosA, ldSinA, ldDistance/lnDuration);
					}
				}
			}

			// Any touch end clears both pinch fingers, so lifting one finger ends the whole pinch.
			mptFirstTouch = null;
			_firstTouchId = -1;
			mptSecondTouch = null;
			_secondTouchId = -1;

			this.Paper.UseFastRendering = false;
			this.Paper.InvalidateAll();
			Paper.InvalidateGrid();

		    // In persistent selection mode, the selection is cleared when a pan or pinch ends.
		    if ( GraphSelectionManager.Mode == SelectionMode.Persistent )
		        Paper.Selection.clear();

			base.OnTouchEnd(aEvent);

			return true;
		}

		public override void OnTouchCancel(CommonTouchSequence aEvent)
		{
			_dragTouchId = -1;
			base.OnTouchCancel(aEvent);
			mptFirstTouch = null;
			_firstTouchId = -1;
			mptSecondTouch = null;
			_secondTouchId = -1;
		}

		protected override Boolean canStartDragging(CommonTouchSequence aEvent)
		{
			return !Paper.IsViewLocked;
		}

		protected override void startDragging(CommonTouchSequence aEvent)
		{
			base.startDragging(aEvent);
			mdStartOffsetX = Converter.OffsetX;
			mdStartOffsetY = Converter.OffsetY;
			mdLastScreenX = aEvent.Touches[0].X;
			mdLastScreenY = aEvent.Touches[0].Y;
		}

		protected override void dragTo(Double adScreenX, Double adScreenY, Double adLogicalX, Double adLogicalY)
		{
			// Offsets are computed from the drag start rather than added per step, so moves under
			// 10 px are held back without losing distance: start offset 100, start x 50 and finger
			// at 62 give offset 112.
			if (Math.Abs(adScreenX - mdLastScreenX) >= mdMinOffset || Math.Abs(adScreenY - mdLastScreenY) >= mdMinOffset)
			{
				Converter.OffsetX = mdStartOffsetX + (adScreenX - getDragStartXScreen());
				Converter.OffsetY = mdStartOffsetY + (adScreenY - getDragStartYScreen()) * (-Converter.ScreenVerticalDirection);
				mdLastScreenX = adScreenX;
				mdLastScreenY = adScreenY;
			}
		}

	    private void animateShift(Double adCos, Double adSin, Double adSpeed)
		{
			// 100 px in 200 ms gives speed 0.5 and a 200 px shift, capped at the smaller screen
			// side; a zero duration gives infinite speed, which the cap also limits.
			Double ldMoveDist = SWIPE_DURATION * adSpeed;
			Double ldMaxDist = Math.Min(Converter.ScreenWidth, Converter.ScreenHeight);

			if (ldMoveDist > ldMaxDist)
				ldMoveDist = ldMaxDist;

			Double ldX = Converter.OffsetX + ldMoveDist * adCos;
			Double ldY = Converter.OffsetY + ldMoveDist * adSin * (-Converter.ScreenVerticalDirection);

			Paper.AnimateScrollTo((float)ldX, (float)ldY);
		}
	}
}
