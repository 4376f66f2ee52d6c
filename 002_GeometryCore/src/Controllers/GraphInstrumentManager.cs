/*
 * Keeps the paper's single active tool controller and a set of default move controllers, and
 * switches between them. Each public tool method builds a new controller and hands it, with a tool
 * id, to activateController. That method deactivates the previous tool, registers the new one with
 * the paper, copies the current options and listens to its Change event. When a tool reports
 * COMPLETE and the paper has AutoDeactivateTools set, the manager drops the tool and the paper
 * returns to default mode. Option changes go to the active controller and to every default
 * controller. The paper hears of each activation, deactivation and reset through
 * OnControllerChange.
 */
using System;
using Geometry.Core.Controllers;
using Geometry.Core.UI;
using Geometry.Core.Events;
using Geometry.Core.Player;
using Geometry.Core.Model;
using System.Collections.Generic;
using Geometry.Core.Selection;

namespace Geometry.Core.Controllers
{
	/// <summary>
	/// Container of creation controllers. Manages their activation, action
	/// and deactivation
	/// </summary>
	public class GraphInstrumentManager
	{
		private readonly GraphPaper mTarget;
		/// <summary>
		/// At most one tool controller at a time; null means no tool is active, which is what
		/// IsDefaultActive and IsCreationToolActive test.
		/// </summary>
		private IGraphTouchController mActiveController;
		/// <summary>
		/// Movement controllers added by ActivateDefault; they stay registered with the paper when
		/// tools switch, and later only have their options updated here.
		/// </summary>
		private readonly List<IGraphTouchController> maDefaultControllers = new List< IGraphTouchController >();
		private GraphControllerOption miOptions;
		/// <summary>
		/// Id of the last activated tool; deactivation leaves it unchanged, so ActiveToolId keeps
		/// returning it after the tool is dropped.
		/// </summary>
		private ConstructionToolId miToolId;

		public GraphInstrumentManager( GraphPaper aTarget )
		{
			// Every snapping option and the loupe start on; controllers receive these flags when
			// activated or when ActivateDefault runs.
			miOptions = GraphControllerOption.SnapToGrid
						| GraphControllerOption.SnapToObjects
						| GraphControllerOption.SnapToPerpendicular
						| GraphControllerOption.SnapToParallel
						| GraphControllerOption.SnapToTangent
						| GraphControllerOption.UseLoupe;
			mTarget = aTarget;
		}

		public GraphControllerOption Options
		{
			get { return miOptions; }
			// Setting the options reapplies them at once to the active and default controllers, so
			// a change takes effect in the middle of a tool.
			set { miOptions = value; applyOptions(); }
		}

		/// <summary>
		/// Returns to default controlling mode (selection/dragging)
		/// </summary>
		public void DefaultInstrument()
		{
			// Unlike ResetActive, this removes the tool: the paper gets DEACTIVATE, only if a tool
			// was active, and then RESET.
			resetActiveController();
		}

		public Boolean IsDefaultActive
		{
			get { return mActiveController == null; }
		}

		public Boolean IsCreationToolActive
		{
			get
			{
				// Rotation, reflection, translation, edit, enlarge, freehand, eraser and compass
				// controllers do not count; any other active controller does, including pointer,
				// measure and protractor.
				if ( mActiveController == null )
					return false;
				if ( mActiveController as RotationControllerPaper != null )
					return false;
				if ( mActiveController as ReflectionController != null )
					return false;
				if ( mActiveController as TranslationController != null )
					return false;
				if ( mActiveController as EditObjectToolController != null )
					return false;
				if (mActiveController as EnlargeToolController != null)
					return false;
			    if (mActiveController as FreehandDrawingController != null)
			        return false;
                if (mActiveController as EraserController != null)
                    return false;
			    if (mActiveController as CompassToolController != null)
			        return false;

				return true;
			}
		}

		/// <summary>
		/// Resets the current controller, thus cancelling any action user is in middle of
		/// </summary>
		public void ResetActive()
		{
			// The controller stays active and only its in-progress state is reset; in default mode
			// nothing happens.
			if( mActiveController != null )
				mActiveController.Reset();
		}

		public IGraphTouchController ActiveController
		{
			get { return mActiveController; }
		}

		public ConstructionToolId ActiveToolId
		{
			get { return miToolId; }
		}

		/// <summary>
		/// Activates Point creation mode
		/// </summary>
		public void CreatePoint()
		{
			activateController( new PointCreateController(), ConstructionToolId.Point );
		}

		/// <summary>
		/// Activates Line creation mode
		/// </summary>
		public void CreateLine()
		{
			// Line, segment and ray share one controller and differ only in its two flags: (true,
			// true), (false, false) and (false, true).
			activateController( new LineCreateController( true, true ), ConstructionToolId.Line );
		}

		/// <summary>
		/// Activates Segment creation mode
		/// </summary>
		public void CreateSegment()
		{
			activateController( new LineCreateController( false, false ), ConstructionToolId.Segment );
		}

		/// <summary>
		/// Activates Polyline creation mode
		/// </summary>
		public void CreatePolyline()
		{
			activateController( new PolylineCreateController(), ConstructionToolId.Polyline );
		}

		/// <summary>
		/// Activates ray creation mode
		/// </summary>
		public void CreateRay()
		{
			activateController( new LineCreateController( false, true ), ConstructionToolId.Ray );
		}

		/// <summary>
		/// Activates vector creation mode
		/// </summary>
		public void CreateVector()
		{
			activateController( new VectorCreateController(), ConstructionToolId.Vector );
		}

		/// <summary>
		/// Activates Angle creation mode
		/// </summary>
		public void CreateAngle()
		{
			activateController( new AngleCreateController(), ConstructionToolId.Angle );
		}

		/// <summary>
		/// Activates Triangle creation mode
		/// </summary>
		public void CreateTriangle(TriangleType aKind)
		{
			// Kinds not listed keep the generic Triangle id, while the controller still receives
			// the exact kind.
			ConstructionToolId id = ConstructionToolId.Triangle;
			switch (aKind)
			{
				case TriangleType.Equilateral:
					id = ConstructionToolId.TriangleEquilateral;
					break;
				case TriangleType.Isosceles:
					id = ConstructionToolId.TriangleIsosceles;
					break;
				case TriangleType.Right:
					id = ConstructionToolId.TriangleRight;
					break;
			}
			activateController( new TriangleCreateController( aKind ), id );
		}

		/// <summary>
		/// Activates Quadrangle creation mode
		/// </summary>
		public void CreateQuadrangle( QuadrangleType aKind )
		{
			// Kinds without their own id fall back to the generic Quadrangle id.
			var id = ConstructionToolId.Quadrangle;
			switch (aKind)
			{
			case QuadrangleType.Parallelogram:
				id = ConstructionToolId.Parallelogram;
				break;
			case QuadrangleType.Square:
				id = ConstructionToolId.Square;
				break;
			case QuadrangleType.Rectangle:
				id = ConstructionToolId.Rectangle;
				break;
			case QuadrangleType.Rhombus:
				id = ConstructionToolId.Rhombus;
				break;
			}

			activateController( new QuadrangleCreateController( aKind ), id );
		}

		/// <summary>
		/// Activates Triangle line creation mode
		/// </summary>
		public void CreatePolygonLine( PolygonLineType aKind )
		{
			// An unlisted kind leaves the id Unknown, and activateController then raises no
			// ACTIVATE event for this tool.
			ConstructionToolId id = ConstructionToolId.Unknown;
			switch (aKind)
			{
				case PolygonLineType.Altitude:
					id = ConstructionToolId.Altitude;
					break;
				case PolygonLineType.Bisector:
					id = ConstructionToolId.Bisector;
					break;
				case PolygonLineType.Median:
					id = ConstructionToolId.Median;
					break;
			}

			activateController( new PolygonLineCreateController( aKind ), id );
		}

		/// <summary>
		/// Activates Circle creation mode
		/// </summary>
		public void CreateCircle()
		{
			activateController( new CircleCreateController( CircleBuildMode.CenterPoint ), ConstructionToolId.Circle );
		}

		/// <summary>
		/// Activates 3-point Circle creation mode
		/// </summary>
		public void Create3PointCircle()
		{
			activateController( new CircleCreateController( CircleBuildMode.ThreePoints ), ConstructionToolId.Circle3Point );
		}

		/// <summary>
		/// Activates Radius creation mode
		/// </summary>
		public void CreateRadius()
		{
			activateController( new RadiusLineCreateController(), ConstructionToolId.Radius );
		}

		/// <summary>
		/// Activates chord creation mode
		/// </summary>
		public void CreateChord()
		{
			activateController( new ChordCreateController(), ConstructionToolId.Chord );
		}

		/// <summary>
		/// Activates Text creation mode
		/// </summary>
		public void CreateText()
		{
			activateController( new TextCreateController(), ConstructionToolId.Text );
		}

		/// <summary>
		/// Activates Polygon creation mode
		/// </summary>
		public void CreatePolygon()
		{
			activateController( new PolygonCreateController(), ConstructionToolId.Polygon );
		}

		/// <summary>
		/// Activates Regular Polygon creation mode
		/// </summary>
		public void CreateRegularPolygon( Int32 aiVertexCount )
		{
			// The vertex count is passed to the controller without any check here.
			activateController( new RegularPolygonCreateController( aiVertexCount ), ConstructionToolId.RegularPolygon );
		}

		/// <summary>
		/// Activates Arc creation mode
		/// </summary>
		public void CreateArc()
		{
			// Arc and sector share one controller; its flag is true for sector and false for arc.
			activateController( new ArcCreateController( false ), ConstructionToolId.Arc );
		}

		/// <summary>
		/// Activates Sector creation mode
		/// </summary>
		public void CreateSector()
		{
			activateController( new ArcCreateController( true ), ConstructionToolId.Sector );
		}

		/// <summary>
		/// Activates Ellipse creation mode
		/// </summary>
		public void CreateEllipse( EllipseCreationMode mode )
		{
		    // Every mode other than the two named ones maps to the plain Ellipse id.
		    ConstructionToolId id;
            switch (mode)
            {
                case EllipseCreationMode.TwoFociPoint:
                    id = ConstructionToolId.EllipseFociPoint;
                    break;
                case EllipseCreationMode.CenterMajorAxisPoint:
                    id = ConstructionToolId.EllipseCenterAxisPoint;
                    break;
                default:
                    id = ConstructionToolId.Ellipse;
                    break;
            }

            activateController( new EllipseCreateController( mode, true ), id );
		}

		/// <summary>
		/// Activates freehand drawing mode
		/// </summary>
		public void CreateFreehand()
		{
			activateController( new FreehandDrawingController(), ConstructionToolId.Freehand );
		}

		/// <summary>
		/// User wants to delete items by touch
		/// </summary>
		public void Eraser()
		{
		    activateController( new EraserController(), ConstructionToolId.Eraser );
		}

		/// <summary>
		/// Activates pointer mode
		/// </summary>
		public void Pointer()
		{
			activateController( new PointerController(), ConstructionToolId.Pointer );
		}

		/// <summary>
		/// Rotate mode
		/// </summary>
		public void Rotate()
		{
			activateController( new RotationControllerPaper(), ConstructionToolId.Rotation );
		}

		/// <summary>
		/// Reflect mode
		/// </summary>
		public void Reflect()
		{
			activateController( new ReflectionController(), ConstructionToolId.Reflection );
		}

		/// <summary>
		/// Translation mode
		/// </summary>
		public void Translate()
		{
			activateController( new TranslationController(), ConstructionToolId.Translation );
		}

		/// <summary>
		/// Enlarge mode
		/// </summary>
		public void Enlarge()
		{
			activateController( new EnlargeToolController(), ConstructionToolId.Enlargment );
		}

        /// <summary>
        /// Compass mode
        /// </summary>
        public void CompassTool()
        {
            activateController(new CompassToolController(), ConstructionToolId.Compass);
        }

		/// <summary>
		/// Activates Perpendicular Bisector creation mode
		/// </summary>
		public void CreatePerpendicularBisector()
		{
			activateController( new PerpendicularBisectorCreateController(), ConstructionToolId.PBisector );
		}

		/// <summary>
		/// Activates Metrick Label creation mode
		/// </summary>
		public void AddMetricLabel()
		{
			activateController( new MetricLabelCreateController(), ConstructionToolId.MetricLabel );
		}

		/// <summary>
		/// Activates Tangent Line creation mode
		/// </summary>
		public void CreateTangentLine()
		{
			activateController( new TangentLineCreateController(), ConstructionToolId.Tangent );
		}

		/// <summary>
		/// Activates Create Parallel Line mode
		/// </summary>
		public void CreateParallelLine()
		{
			activateController( new ParallelLineController(), ConstructionToolId.ParallelLine );
		}

		/// <summary>
		/// Activates Create Perpendicular Line from mode
		/// </summary>
		public void CreatePerpendicularFrom()
		{
			activateController( new PerpendicularLineFromController(), ConstructionToolId.PerpendicularFrom );
		}

		/// <summary>
		/// Activates Create Perpendicular Line to mode
		/// </summary>
		public void CreatePerpendicularTo()
		{
			activateController( new PerpendicularLineToController(), ConstructionToolId.PerpendicularTo );
		}

		/// <summary>
		/// Activates Create Protractor mode
		/// </summary>
		public void Protractor()
		{
			activateController( new ProtractorToolController(), ConstructionToolId.Protractor );
		}

		/// <summary>
		/// Activates controllers that handle movement
		/// </summary>
		public void ActivateDefault()
		{
		    // Each controller is registered with the paper now and kept in the default list;
		    // options are applied once at the end, so they reach all of them. Calling this again
		    // registers a second set.
		    addDefaultController( new AnnotationMoveController() );
			addDefaultController( new MetricLabelMoveController() );
			addDefaultController( new PointMoveController() );
			addDefaultController( new TangentLineMoveController() );
			addDefaultController( new AngleBisectorMoveController() );

			addDefaultController( new LineMoveController() );
			addDefaultController( new AngleMoveController() );

			addDefaultController( new TriangleMoveController() );
			addDefaultController( new QuadrangleMoveController() );
			// Polygons and polylines share one move controller class, told apart by the object
			// type passed in.
			addDefaultController( new PolygonMoveController( GraphObjectType.Polygon ) );
			addDefaultController( new PolygonMoveController( GraphObjectType.Polyline ) );
			addDefaultController( new RegularPolygonMoveController() );

			addDefaultController( new RadiusLineMoveController() );
			addDefaultController( new ChordMoveController() );
			addDefaultController( new CircleMoveController() );

			addDefaultController( new PolygonLineClickController() );

			addDefaultController(new ArcMoveController());
            addDefaultController(new EllipseMoveController());

		    addDefaultController(new FreehandShapeClickController());

            addDefaultController(new ParabolaMoveController());
			addDefaultController(new HyperbolaMoveController());
		    addDefaultController(new PlainHyperbolaMoveController());
		    addDefaultController(new GraphImageClickController());


            applyOptions();
		}

		/// <summary>
		/// Activates Measure Tool
		/// </summary>
		public void MeasureTool()
		{
			activateController( new MeasureToolController(), ConstructionToolId.Measurements );
		}

		private void deactivateCurrent()
		{
			if (mActiveController != null)
			{
				// Unsubscribing first means Change events from the outgoing controller no longer
				// reach onControllerComplete once it is deactivated.
				mActiveController.Change -= onControllerComplete;
				mTarget.Controllers.Deactivate(mActiveController);
				mActiveController = null;
				// Listeners see DEACTIVATE with an Unknown id before any ACTIVATE for the next
				// tool.
				mTarget.OnControllerChange(GraphControllerEventArgs.Stage.DEACTIVATE, ConstructionToolId.Unknown);
			}
		}

		private void activateController(IGraphTouchController aController, ConstructionToolId aiToolId)
		{
			// The old tool is deactivated and unhooked before the new one is registered, so the
			// manager never holds two tools at once.
			deactivateCurrent();
			addController(aController);
			mActiveController = aController;
			// Options are set after registration, from the manager's current flags.
			mActiveController.Options = Options;
			mActiveController.Change += onControllerComplete;
			miToolId = aiToolId;
			// ACTIVATE is raised only for a known tool id, but the id is stored either way.
			if (miToolId != ConstructionToolId.Unknown)
				mTarget.OnControllerChange(GraphControllerEventArgs.Stage.ACTIVATE, miToolId);
		}

		private void activateController(IGraphTouchController aController)
		{
			// Activates without a tool id, so no ACTIVATE event is raised.
			activateController(aController, ConstructionToolId.Unknown);
		}

		private void addDefaultController(IGraphTouchController aController)
		{
			addController(aController);
			maDefaultControllers.Add(aController);
		}

		private void addController(IGraphTouchController aController)
		{
			// Both tools and default controllers pass through here, so each gets the paper before
			// it is activated on the paper's controller list.
			aController.Paper = mTarget;
			mTarget.Controllers.Activate(aController);
		}

		private void applyOptions()
		{
			if( mActiveController != null )
				mActiveController.Options = Options;

			// Reached from the Options setter and from ActivateDefault, so the default list always
			// ends up with the current flags.
			var pList = maDefaultControllers;
			if (pList != null)
				foreach (var controller in pList)
					controller.Options = Options;
		}

		private void onControllerComplete( object sender, GraphControllerEventArgs args )
		{
			// Only a COMPLETE stage matters, and only when the paper auto-deactivates tools;
			// otherwise the tool stays active for another construction.
			if( args.ActiveStage == GraphControllerEventArgs.Stage.COMPLETE && mTarget.AutoDeactivateTools )
				resetActiveController();
		}

		private void resetActiveController()
		{
			deactivateCurrent();
			// RESET is raised even when no tool was active, after any DEACTIVATE from
			// deactivateCurrent.
			mTarget.OnControllerChange( GraphControllerEventArgs.Stage.RESET, ConstructionToolId.Unknown );
		}
	}
}
