/*
 * Keeps a list of geometry model objects and mirrors each one as a drawable entry on a layered
 * canvas, with labels, owner and dependent links, intersection records and measurement tips kept
 * in step with that list. Create must run once before the paper is used: it builds the coordinate
 * converter, touch controllers and layers, and most properties are null until then. Adding and
 * removing objects walk dependents and broken connections recursively and can record undo atoms.
 * Invalidation flows from a changed object to its entry, dependents, selection, tips and
 * intersections, and a converter change invalidates every layer. Notifications go out through the
 * events declared at the top of the class.
 */
namespace Geometry.Core.UI
{
	using System;
	
	using System.Collections.Generic;
	
	using Common.Core.UndoRedo;
	
	using Geometry.Core.Controllers;
	using Geometry.Core.Calc;
	using Geometry.Core.Events;
	using Geometry.Core.Model;
	using Geometry.Core.Model.Connections;
	using Geometry.Core.Model.Intersections;
	using Geometry.Core.Painters;
	using Geometry.Core.Player;
	using Geometry.Core.Selection;
	using Geometry.Core.Style;
	using Geometry.Core.Undo;
	using Geometry.Core.UI.Objects;
	using Geometry.Core.Measure;

	/// <summary>
	/// Owns the layers, the object entries and the managers tied to one native view, and raises
	/// events so the hosting UI can react to selection, construction and edit steps.
	/// </summary>
	public class GraphPaper
	{
		public event EventHandler<FeatureEventArgs> FeatureActivate;
		/// <summary>
		/// Each of these On... methods raises its event only when a handler is attached, building a
		/// new event-args object per call.
		/// </summary>
		public void OnFeatureActivate(FeatureId featureId)                            { if (FeatureActivate != null)          FeatureActivate(this, new FeatureEventArgs(featureId)); }

		public event EventHandler<GraphSelectionEventArgs> ObjectSelected;
		/// <summary>
		/// objectPart is optional and defaults to null, so callers that hit a whole object can omit
		/// it.
		/// </summary>
		public void OnObjectSelected(GraphObject obj, double x, double y, GraphObject objectPart = null)	    { if (ObjectSelected != null)           ObjectSelected(this, new GraphSelectionEventArgs(obj, x, y, objectPart)); }
		
		public event EventHandler<GraphIntersectionEventArgs> NewIntersection;
		public void OnNewIntersection(double x, double y, System.Collections.Generic.List<GraphObject> objects)     { if (NewIntersection != null)          NewIntersection(this, new GraphIntersectionEventArgs(x, y, objects)); }

		public event EventHandler<GraphSelectionEventArgs> ObjectLongTap;
		public void OnObjectLongTap(GraphObject obj, double x, double y)              { if (ObjectLongTap != null)            ObjectLongTap(this, new GraphSelectionEventArgs(obj, x, y, null)); }

		public event EventHandler<CompassEventArgs> CompassChange;
		public void OnCompassChange(CompassEventArgs.Part part, CompassObject aObject, ArcGraphObject aArc) { if (CompassChange != null)         CompassChange(this, new CompassEventArgs(part, aObject, aArc)); }
		
		public event EventHandler<ObjectEditorEventArgs> EditObject;
		public void OnEditObject(ObjectEditorEventArgs.Stage stage, GraphObject aObject, Common.Core.CategoryMetaData aCategory, IObjectEditorCallback aCallback, Point aPoint)		{ if (EditObject != null)               EditObject(this, new ObjectEditorEventArgs(stage, aObject, aCategory, aCallback, aPoint)); }

		public event EventHandler<GraphControllerEventArgs> ControllerChange;
		public void OnControllerChange(GraphControllerEventArgs.Stage stage, ConstructionToolId toolId)               { if (ControllerChange != null)         ControllerChange(this, new GraphControllerEventArgs(stage, toolId)); }
		
		public event EventHandler<ObjectConstructionEventArgs> NewObject;
		public void OnNewObject(GraphObject obj)                                      { if (NewObject != null)                NewObject(this, new ObjectConstructionEventArgs(obj)); }

		public event EventHandler<GraphCreateMetricEventArgs> NewMetricLabel;
		public void OnNewMetricLabel(System.Collections.Generic.List<GraphObject> aObjects, System.Collections.Generic.List<Point> aPoints)    { if (NewMetricLabel != null)           NewMetricLabel(this, new GraphCreateMetricEventArgs(aObjects, aPoints)); }
		
		public event EventHandler<ObjectRotateEventArgs> RotateObject;
		internal void OnRotateObject(ObjectRotateEventArgs.Stage stage, GraphObject obj)                              { if (RotateObject != null)             RotateObject(this, new ObjectRotateEventArgs(stage, obj)); }

		public event EventHandler<GraphConstructionEventArgs> NewTextAnnotation;
		internal void OnNewTextAnnotation(double x, double y)                                                         { if (NewTextAnnotation != null)        NewTextAnnotation(this, new GraphConstructionEventArgs(x, y)); }
		
		public event EventHandler Changed;
		/// <summary>
		/// Carries no data and uses EventArgs.Empty, so handlers must query the paper itself for
		/// what changed.
		/// </summary>
		public void OnChanged()                                                                                       { if (Changed != null)                  Changed(this, EventArgs.Empty); }

		public event EventHandler<GraphObjectEventArgs> ObjectChanged;
		public event EventHandler<GraphObjectEventArgs> ObjectAdded;
		public event EventHandler<GraphObjectEventArgs> ObjectRemoved;
		
		public event EventHandler ShowHideLoupe;
		
		/// <summary>
		/// These three raisers also skip a null object, so a null argument never reaches
		/// ObjectChanged, ObjectAdded or ObjectRemoved handlers.
		/// </summary>
		private void OnObjectChanged(GraphObject obj)                                 { if ((obj != null) && (ObjectChanged != null))    ObjectChanged(this, new GraphObjectEventArgs(obj)); }
		private void OnObjectAdded(GraphObject obj)                                   { if ((obj != null) && (ObjectAdded != null))      ObjectAdded(this, new GraphObjectEventArgs(obj)); }
		private void OnObjectRemoved(GraphObject obj)                                 { if ((obj != null) && (ObjectRemoved != null))    ObjectRemoved(this, new GraphObjectEventArgs(obj)); }

		/// <summary>
		/// Stores only the native view and two flags; the converter, layers, controllers and
		/// selection stay null until Create runs.
		/// </summary>
		public GraphPaper(INativeView nativeView)
		{
			this.nativeView = nativeView;

			this.Autosave = true;

			this.FastRenderingRequired = true;
		}
		
		public bool Autosave { get; set; }

		public INativeView View { get { return this.nativeView; } }
		
		public CoordinateConverter Converter { get { return this.mConverter; } }
		public GraphTouchControllersManager Controllers { get { return this.mControllers; } }
		public GraphInstrumentManager Instruments { get { return this.mInstruments; } }
		public GraphSelectionManager Selection { get { return this.mSelection; } }
		
		/// <summary>
		/// Assigning a non-null manager immediately writes the theme's shape and compass colours
		/// into Presets; assigning null just clears it. Layers created later hand the current
		/// manager to the grid and rulers, so set this before Create.
		/// </summary>
		public IMobileStyleManager Styles { get { return this.mStyles; } set { this.mStyles = value; if (this.mStyles != null) resetDefaults(); } }
		
		public UndoRedoManager UndoRedoManager { get { return this.mUndoRedo; } set { this.mUndoRedo = value; } }

		/// <summary>
		/// Keeps the paper's layer list and the native view's layers in step; the list order is the
		/// order RenderTo, Validate and Render visit layers.
		/// </summary>
		public void AddLayer(IGraphLayer layer)
		{
			this.maLayers.Add(layer);
			this.nativeView.AddLayer(layer.NativeLayer);
		}

		/// <summary>
		/// A layer not in the list is ignored. Otherwise the layer is told to clean up first, then
		/// dropped from the list and from the native view.
		/// </summary>
		public void RemoveLayer(IGraphLayer aLayer)
		{
			int index = this.maLayers.IndexOf(aLayer);
			if (index >= 0)
			{
				aLayer.remove();
				this.maLayers.RemoveAt(index);
				this.nativeView.RemoveLayer(aLayer.NativeLayer);
			}
		}

		/// <summary>
		/// Goes straight onto the objects layer without a maObjects entry, so such items get no
		/// labels, dependents, intersections or events.
		/// </summary>
		public void AddItem(IGraphLayerObject aObject)
		{
			this.mObjectsLayer.addObject(aObject);
		}

		public void RemoveItem(IGraphLayerObject aObject)
		{
			this.mObjectsLayer.removeObject(aObject);
		}

		public bool FastRenderingRequired { get; set; }
		public bool UseFastRendering { get; set; }

		/// <summary>
		/// Draws every layer in list order onto the given graphics with a caller-supplied
		/// converter, which can differ from the paper's own converter.
		/// </summary>
		public void RenderTo(IGraphics aGraphics, ICoordinateConverter aConverter)
		{
			List<IGraphLayer> layers = this.maLayers;
			if (layers != null)
			{
				foreach (IGraphLayer layer in layers)
				{
					layer.renderTo(aGraphics, aConverter, true);
				}
			}
		}

		/**
		 * Add new object to canvas.
		 */
		public GraphObjectLayerEntry AddObject(GraphObject aObj)
		{
			// The entry type depends on the object's type, as chosen in createObjectEntry.
			GraphObjectLayerEntry wrapAdd = this.createObjectEntry(aObj);
			
			// The entry joins maObjects before the dependents are added, so the recursive call for
			// each dependent can find this entry through findVisualEntry and link to it as its
			// owner.
			this.maObjects.Add(wrapAdd);

			this.mObjectsLayer.addObject(wrapAdd);
			this.createObjectLabels(wrapAdd);
			
			List<GraphObject> deps = aObj.Dependents;
			if ((deps != null))
			{
				foreach (GraphObject dep in deps)
				{
					// Recursion covers the whole dependent tree; each dependent gets its own
					// entry, labels, intersection registration and ObjectAdded event.
					this.AddObject(dep);
				}
			}

			// notify the owner
			if ((aObj.Owner != null))
			{
				// If the owner has no entry on this paper, no visual owner link is made, although
				// the model still names the owner.
				GraphObjectLayerEntry parentEntry = this.findVisualEntry(aObj.Owner);
				if ((parentEntry != null))
				{
					parentEntry.getDependents().Add(wrapAdd);
					wrapAdd.setOwner(parentEntry);
				}
			}

			this.mObjectsLayer.invalidateProperties();
			this.mObjectsLayer.invalidateDisplayList();
			
			// Registration happens after the entry and its dependents exist, passing the paper so
			// the registry can report back to it.
			this.mIntersections.AddObject(aObj, this);
			
			this.OnObjectAdded(aObj);
			
			return wrapAdd;
		}

		/**
		 * Reset selected styles to the default ones, whose values are defined in the current theme.
		 */
		public void ResetStyles(UndoRedoCommand aCommand, bool abResetColors)
		{
			// Grid and axes flags are read now because createLayers below replaces the grid and
			// rulers with new instances that start from their own defaults.
			bool bShowGrid = this.ShowGrid;
			bool bShowAxes = this.ShowAxes;
			GraphObject obj = null;

			// The colour comes from the same theme key that resetDefaults writes to the ShapeColor
			// preset, so recoloured objects match new shapes.
			uint gridColor = this.Styles.GetColorStyle("theme.graph", "shapeColor", 0);

			this.resetDefaults();

			if (abResetColors)
			{
				foreach (GraphObjectLayerEntry container in this.maObjects)
				{
					obj = container.get_object();
					
					Type type = obj.GetType();
					// Reflection is used so any object type exposing a runtime property named
					// Color is recoloured; types without one are left as they are.
					System.Reflection.PropertyInfo propInfo = System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(type, "Color");
					if (propInfo != null)
					{
						if ((aCommand != null))
						{
							// The old value is read before SetValue so the undo atom can restore
							// it; a null command means the change is not recorded.
							aCommand.addAtom(new ChangeGraphPropertyAtom(this, obj, obj, "Color", propInfo.GetValue(obj), gridColor));
						}

						propInfo.SetValue(obj, gridColor);

						obj.CommitChanges();
					}
				}
			}

			// remove the layers content, then recreate the layers again
			for (int i = this.maLayers.Count - 1; i >= 0; i--)
			{
				// Layers are removed from the end so that RemoveLayer's RemoveAt never shifts an
				// index still to be visited.
				IGraphLayer layer = this.maLayers[i];
				
				this.RemoveLayer(layer);
			}
			
			// Recreates the grid and objects layers, grid, rulers, label factory and selection
			// manager against the current style manager.
			this.createLayers();

			// A snapshot is taken and maObjects emptied so that AddObject can rebuild the list
			// with entries made by the new layers.
			List<GraphObjectLayerEntry> objects = new List<GraphObjectLayerEntry>(this.maObjects);
			this.maObjects = new List<GraphObjectLayerEntry>();
			foreach (GraphObjectLayerEntry wrapper in objects)
			{
				// Dependents whose owner is in the list are re-added by that owner.
				GraphObject owner = wrapper.get_object().Owner;
				if (owner != null && objects.Exists(w => w.get_object() == owner))
				{
					continue;
				}
				// Only roots, and objects whose owner is not on the paper, are re-added; AddObject
				// then brings back their dependents.
				this.AddObject(wrapper.get_object());
			}

			// Assigning the property to itself runs updateAxes, which pushes the isometric setting
			// into the newly created grid.
			this.IsometricDotPaper = this.IsometricDotPaper;
			this.ShowGrid = bShowGrid;
			this.ShowAxes = bShowAxes;
		}

		/**
		 * Set the display of the Metric Labels to Metric
		 */
		public void ApplyMetricSystem()
		{
			// Committing every object makes derived values, such as metric labels, recompute with
			// the converter's current unit setting.
			foreach (GraphObjectLayerEntry wrapper in this.Objects)
			{
				wrapper.get_object().CommitChanges();
			}
		}

		/**
		 * Reapply all the defaults, whose values are drawn from the current theme.
		 */
		private void resetDefaults()
		{
			// A missing colour style falls back to 0; both presets are stored as decimal strings
			// of the uint colour.
			uint shapeColor = this.Styles.GetColorStyle("theme.graph", "shapeColor", 0);
			
			this.Presets.setOption(GraphPaperPresetKey.ShapeColor, shapeColor.ToString());
			this.Presets.setOption(GraphPaperPresetKey.CompassColor, this.Styles.GetColorStyle("theme.compass", "arcColor", 0).ToString());
		}
	
		/**
		 * Create the labels according to the given wrapper.
		 */
		private void createObjectLabels(GraphObjectLayerEntry wrapper)
		{
			// A null label list leaves the entry with null labels rather than an empty list, which
			// removeObjectLabels and InvalidateObject treat as no labels.
			List<GraphObject> labels = wrapper.get_object().Labels;
			List<LabelObjectLayerEntry> labelsWrapper = null;

			if (labels != null)
			{
				labelsWrapper = new List<LabelObjectLayerEntry>();

				LabelObjectLayerEntry labelWrapper = null;

				if ((labels != null))
				{
					foreach (GraphObject label in labels)
					{
						// The entry type depends on which of the owner's labels this is, as
						// decided in createLabelEntry.
						labelWrapper = this.createLabelEntry(wrapper.get_object(), label);
						labelsWrapper.Add(labelWrapper);
						
						this.mObjectsLayer.addObject(labelWrapper);
					}
				}
			}
			
			wrapper.setLabels(labelsWrapper);
		}
		
		/// <summary>
		/// Only the first entry for the object is moved. It is raised in the layer and moved to the
		/// end of maObjects so that list order follows drawing order; an object not on the paper
		/// changes nothing.
		/// </summary>
		public void MoveToTop(GraphObject aObject)
		{
			int i = 0;
			GraphObjectLayerEntry wrapper = null;
			
			for (i = 0; i < this.maObjects.Count; i++)
			{
				wrapper = this.maObjects[i];

				if (wrapper.get_object() == aObject)
				{
					this.mObjectsLayer.moveToTop(wrapper);

					this.maObjects.RemoveAt(i);
					this.maObjects.Add(wrapper);
					
					break;
				}
			}
		}

		/// <summary>
		/// Changes only the layer's draw order; maObjects is left as it is.
		/// </summary>
		public void MoveEntryToTop(IGraphLayerObject aEntry)
		{
			this.mObjectsLayer.moveToTop(aEntry);
		}

		/** Zoom in the scale's depth */
		public void ZoomIn()
		{
			// ZOOM_STEP is added to the scale, not multiplied, so each step changes scale by 10
			// units whatever the current zoom.
			this.Zoom(ZOOM_STEP);
		}

		/** Zoom out the scale's depth */
		public void ZoomOut()
		{
			this.Zoom(-ZOOM_STEP);
		}
		
		/** Zoom the scale's depth */
		public void Zoom(double adStep)
		{
			// Worked case: scale 50 plus a step of 10 gives 60; a result under
			// GraphMoveScaleController.minScale is raised to it, and anything over 250 is cut to
			// 250.
			double dScale = this.Converter.Scale + adStep;		
						
			if (dScale < GraphMoveScaleController.minScale(this))
			{
				dScale = GraphMoveScaleController.minScale(this);
			}
			else if (dScale > 250)
			{
				dScale = 250;
			}
				
			// When clamping leaves the scale unchanged, offsets are not touched and the converter
			// is not modified.
			if (dScale != this.Converter.Scale)
			{
				// The view centre is converted to logical coordinates with the old scale and
				// offsets, before Scale is assigned.
				Point aCenter = new Point(this.nativeView.Bounds.Width / 2d, this.nativeView.Bounds.Height / 2d);
				
				aCenter.X = this.Converter.ScreenXToLogical(aCenter.X);
				aCenter.Y = this.Converter.ScreenYToLogical(aCenter.Y);
				
				this.Converter.Scale = dScale;
				
				// For example, width 800, centre logical X 2 and new scale 60 give OffsetX = 400 -
				// 120 = 280.
				this.Converter.OffsetX = this.nativeView.Bounds.Width / 2d - dScale * aCenter.X;
				
				double dCof = this.Converter.ScreenVerticalDirection > 0 ? -1 : 1;
				
				// When ScreenVerticalDirection is 1 or -1, dCof times its negation is 1, so
				// OffsetY becomes half the height plus the new scale times the centre's logical Y.
				this.Converter.OffsetY = this.nativeView.Bounds.Height / 2d + dScale * aCenter.Y * dCof * -this.Converter.ScreenVerticalDirection;
			}
		}
		
		public GraphPaperPresets Presets { get { return this.mPresets; } }

		/// <summary>
		/// Only text annotations are deselected and redrawn here; other object types keep their
		/// Selected state.
		/// </summary>
		public void ClearHighlight()
		{
			List<GraphObjectLayerEntry> wrappers = this.maObjects;
			if (wrappers != null)
			{
				foreach (GraphObjectLayerEntry container in wrappers)
				{
					if (container.get_object().Type == GraphObjectType.TextAnnotation)
					{
						container.get_object().Selected = false;

						container.Invalidate();
					}
				}
			}
		}

		public bool IsViewLocked
		{
			get { return this.mbViewLocked; }
			set { this.mbViewLocked = value; }
		}

		/// <summary>
		/// Read-only is the inverse of the touch controllers being enabled, so it needs Create to
		/// have run; with controllers off, touch input is not acted on by them.
		/// </summary>
		public bool ReadOnly { get { return !this.mControllers.Enabled; } set { this.mControllers.Enabled = !value; } }

		private GraphObjectLayerEntry createObjectEntry(GraphObject aObject)
		{
			// Annotations and images get entries built from the paper or the view rather than from
			// a painter; regular polygons and all other types get a painter from the factory using
			// the current styles.
			if (aObject.Type == GraphObjectType.TextAnnotation)
			{
				return new AnnotationObjectEntry(aObject, this);
			}
			else if (aObject.Type == GraphObjectType.RegularPolygon)
			{
				return new RegularPolygonLayerEntry(aObject, GraphObjectPainterFactory.create(aObject, this.Styles));
			}
			else if (aObject.Type == GraphObjectType.Image)
			{
				return new ImageObjectLayerEntry(aObject as ImageGraphObject, this.View);
			}
			else
			{
				return new GraphObjectLayerEntry(aObject, GraphObjectPainterFactory.create(aObject, this.Styles));
			}
		}
		
		private LabelObjectLayerEntry createLabelEntry(GraphObject aObject, GraphObject aLabel)
		{
			// Checks run in order and the first match wins; a metric label object gets its special
			// entry for every label it owns.
			if (aObject.Type == GraphObjectType.MetricLabel)
			{
				return new MetricLabelLayerEntry(aObject, aLabel, this.nativeView.LabelFactory, this.Styles);
			}
			// For an angle object only its AngleLabel gets the angle entry; its other labels fall
			// through to the later checks.
			if (aObject.Type == GraphObjectType.Angle && ((AngleGraphObject)aObject).AngleLabel == aLabel)
			{
				return new AngleLabelLayerEntry(aObject, aLabel, this.nativeView.LabelFactory);
			}
			if (aObject is PolygonGraphObject)
			{
				PolygonGraphObject poly = aObject as PolygonGraphObject;
				List<VertexGraphObject> vertices = poly.Vertices;
				if (vertices != null)
				{
					foreach (VertexGraphObject vertex in vertices)
					{
						// Labels are matched by reference to each vertex's angle label, so the
						// entry is bound to that vertex rather than the polygon.
						if (vertex.AngleLabel == aLabel)
						{
							return new VertexAngleLabelLayerEntry(vertex, aLabel, this.nativeView.LabelFactory);
						}
					}
				}
			}
			if (aObject.Type == GraphObjectType.Intersection)
			{
				IntersectionGraphObject inter = aObject as IntersectionGraphObject;
				// Each of the four intersection angle labels is paired with the two line ends that
				// bound it, passed as names; a label matching none of them falls through to the
				// plain entry.
				if (aLabel == inter.Start1End2AngleLabel)
				{
					return new IntersectionLabelLayerEntry(aObject, aLabel, "Line1Start", "Line2End", this.nativeView.LabelFactory);
				}
				else if (aLabel == inter.Start1Start2AngleLabel)
				{
					return new IntersectionLabelLayerEntry(aObject, aLabel, "Line1Start", "Line2Start", this.nativeView.LabelFactory);
				}
				else if (aLabel == inter.End1Start2AngleLabel)
				{
					return new IntersectionLabelLayerEntry(aObject, aLabel, "Line1End", "Line2Start", this.nativeView.LabelFactory);
				}
				else if (aLabel == inter.End1End2AngleLabel)
				{
					return new IntersectionLabelLayerEntry(aObject, aLabel, "Line1End", "Line2End", this.nativeView.LabelFactory);
				}
			}
			
			// Fallback for every label not matched above.
			return new LabelObjectLayerEntry(aObject, aLabel, this.nativeView.LabelFactory);
		}
		
		/**
		 * Remove an object from canvas.
		 */
		public void RemoveObject(GraphObject aObj, UndoRedoCommand aCommand)
		{
			// Unselected first so the selection manager stops referring to an object that is about
			// to leave the canvas.
			this.Selection.unselect(aObj);

			if (aObj.Type == GraphObjectType.Image &&
				((ImageGraphObject)aObj).Kind == ImageKind.Map)
			{
				// reset to cartesian units
				this.Converter.MetersPerUnit = 0;
				this.ApplyMetricSystem();
			}
			
			bool bDeleted = false;
			GraphObjectLayerEntry wrapRemove = null;

			for (int i = 0; i < this.maObjects.Count; i++)
			{
				wrapRemove = this.maObjects[i];

				if (wrapRemove.get_object() == aObj)
				{
					// Labels are removed from the layer before the entry, and the entry is dropped
					// from maObjects; only the first matching entry is taken.
					this.removeObjectLabels(wrapRemove);

					this.mObjectsLayer.removeObject(wrapRemove);
					
					this.maObjects.RemoveAt(i);
					
					bDeleted = true;
					break;
				}
			}
			
			// remove the object from its owner
			if ((aObj.Owner != null))
			{
				// The model link is removed before the visual one, so the owner no longer lists
				// this object among its dependents.
				aObj.Owner.RemoveDependent(aObj);
				
				// notify the container
				GraphObjectLayerEntry parentEntry = this.findVisualEntry(aObj.Owner);
				
				if ((parentEntry != null))
				{
					int index = parentEntry.getDependents().IndexOf(wrapRemove);
					if (index >= 0)
					{
						parentEntry.getDependents().RemoveAt(index);
					}
				}
			}

			// remove intersections if any
			if (bDeleted)
			{
				// Connections are walked from the end because Disconnect and the recursive removal
				// of dead objects can shrink the list; the index check skips positions that no
				// longer exist after such shrinking.
				for (int i = aObj.Connections.Count - 1; i >= 0; i--)
				{
					if (i >= aObj.Connections.Count)
						continue;

					GraphObjectConnection cntRemove = aObj.Connections[i];

					if ((aCommand != null))
					{
						// The break atom is recorded before Disconnect so undo can restore the
						// connection in the state it had.
						aCommand.addAtom(new BreakGraphConnectionAtom(cntRemove));
					}

					cntRemove.Disconnect();
					
					// Objects left without meaning once this connection breaks are removed
					// recursively, with their atoms added to the same command.
					List<GraphObject> deads = cntRemove.DeadObjects;
					if ((deads != null))
					{
						foreach (GraphObject dead in deads)
						{
							this.RemoveObject(dead, aCommand);
						}
					}
				}
			}

			// remove object from the metric tip controllers
			for (int i = this.mMeasurementTips.Count - 1; i >= 0; i--)
			{
				// Every measurement tip controller is asked to forget the object, whether or not
				// it was tracking it.
				this.mMeasurementTips[i].removeObject(aObj);
			}

			// remove dependents, if any
			int len = aObj.Dependents.Count;
			GraphObject dep = null;
			// Walked backwards because each recursive RemoveObject detaches the dependent from
			// this object's Dependents list, shrinking it.
			for (int i = len - 1; i >= 0; i--)
			{
				dep = aObj.Dependents[i];

				this.RemoveObject(dep, aCommand);
			}

			if (bDeleted && (aCommand != null))
			{
				// Added only when an entry was actually found, and after the atoms for broken
				// connections and removed dependents.
				aCommand.addAtom(new DeleteGraphObjectAtom(this, aObj));
			}
			
			this.mIntersections.RemoveObject(aObj);
			
			this.OnObjectRemoved(aObj);
		}

		/**
		 * If any the labels are removed from the given wrapper.
		 */
		private void removeObjectLabels(GraphObjectLayerEntry wrapper)
		{
			if (wrapper.getLabels() != null)
			{
				List<LabelObjectLayerEntry> labelsWrapper = wrapper.getLabels();
				if (labelsWrapper != null)
				{
					foreach (LabelObjectLayerEntry label in labelsWrapper)
					{
						this.mObjectsLayer.removeObject(label);
					}
				}
				wrapper.setLabels(null);
			}
		}
		
		/**
		 * Remove all objects from the canvas.
		 */
		public void RemoveAll()
		{
			// Always removes the first entry; a single call can also remove dependents and dead
			// objects, so the count may drop by more than one per pass. A null command means
			// nothing goes onto the undo stack.
			while(this.maObjects.Count > 0)
			{
				this.RemoveObject(this.maObjects[0].get_object(), null);
			}
		}
		
		public List<GraphObjectLayerEntry> Objects { get { return this.maObjects; } }

		/**
		 * Invalidate all the visual wrappers.
		 */
		public void InvalidateAll()
		{
			// Covers the objects layer only; the grid and rulers are refreshed through
			// InvalidateGrid.
			this.mObjectsLayer.invalidateAll();
		}

		/**
		 * Invalidate all the grid wrappers.
		 */
		public void InvalidateGrid()
		{
			this.mGridLayer.invalidateAll();
		}

		/** Update the references to the properties of the given object. */
		public void InvalidateObject(GraphObject aObj)
		{
			// The entry may be null when the object is no longer on the canvas; the steps below
			// still run for its dependents, tips and intersections.
			GraphObjectLayerEntry wrapper = findVisualEntry(aObj);
			
			// the object might already be removed from the canvas
			if (aObj.Connections.Count > 0)
			{
				// A connected object can change the geometry of others, so every entry is
				// invalidated instead of only this one.
				foreach (GraphObjectLayerEntry cont in this.maObjects)
				{
					cont.Invalidate();
				}
			}
			else if (null != wrapper)
			{
				wrapper.Invalidate();
			}

			// Labels are rebuilt only when their count changed or they were removed; a same-length
			// list keeps the existing label entries.
			if (wrapper != null && wrapper.getLabels() != null)
			{
				List<GraphObject> labels = aObj.Labels;
				if (labels == null)
				{
					removeObjectLabels(wrapper);
				}
				else if (labels.Count != wrapper.getLabels().Count)
				{
					removeObjectLabels(wrapper);
					createObjectLabels(wrapper);
				}
			}
			
			// Recursion refreshes the whole dependent tree, each dependent raising its own
			// ObjectChanged.
			foreach (GraphObject depObj in aObj.Dependents)
			{
				this.InvalidateObject(depObj);
			}

			if (aObj.Selected)
			{
				this.Selection.invalidateSelection();
			}
			
			foreach (MeasurementTipController ctrlMetric in this.mMeasurementTips)
			{
				ctrlMetric.invalidateObject(aObj);
			}
			
			// All intersections are recalculated, not only those involving this object.
			this.mIntersections.RecalcAll();

			foreach (GraphObjectConnection conn in aObj.Connections)
			{
				foreach (GraphObject obj in conn.Objects)
				{
					if (obj is MetricLabelGraphObject)
					{
						// update the Measurements view
						this.nativeView.InvalidateProperties();
						// The break leaves only the inner loop, so a second connection holding a
						// metric label triggers the refresh again.
						break;
					}
				}
			}

			this.OnObjectChanged(aObj);
		}
												 
		/** Update the dependent objects collection of the given visual wrapper to match those from the given object. */
		private void reconcileDependents(GraphObject aObj, GraphObjectLayerEntry wrapper)
		{
			// Differences are gathered first and applied afterwards, because RemoveObject and
			// AddObject change the wrapper's dependents list that is being scanned. Matching is by
			// reference.
			List<GraphObject> aAdds = null;
			List<GraphObject> aRemoves = null;

			bool bHasIt = false;
			
			List<GraphObject> objects = aObj.Dependents;
			List<IGraphLayerObject> aDependents;
			
			if ((objects != null))
			{
				foreach (GraphObject depObject in objects)
				{
					// reset
					bHasIt = false;

					aDependents = wrapper.getDependents();
					if ((aDependents != null))
					{
						foreach (GraphObjectLayerEntry depWrapper in aDependents)
						{
							if (depWrapper.get_object() == depObject)
							{
								bHasIt = true;
								break;
							}
						}
					}
					
					if (!bHasIt)
					{
						if ((aAdds == null))
						{
							aAdds = new List<GraphObject>();
						}
						
						aAdds.Add(depObject);
					}
				}
			}

			aDependents = wrapper.getDependents();
			if ((aDependents != null))
			{
				foreach (GraphObjectLayerEntry depWrapper in aDependents)
				{
					if (aObj.Dependents.IndexOf(depWrapper.get_object()) < 0)
					{
						if ((aRemoves == null))
						{
							aRemoves = new List<GraphObject>();
						}
						
						aRemoves.Add(depWrapper.get_object());
					}
				}
			}

			// Removals run before additions, so a new dependent never meets a stale entry during
			// AddObject.
			if ((aRemoves != null))
			{
				objects = aRemoves;
				if ((objects != null))
				{
					foreach (GraphObject remObj in objects)
					{
						this.RemoveObject(remObj, null);
					}
				}
			}
			if ((aAdds != null))
			{
				objects = aAdds;
				if ((objects != null))
				{
					foreach (GraphObject addObj in objects)
					{
						this.AddObject(addObj);
					}
				}
			}
		}

		public bool HasObject(GraphObject aObject)
		{
			return this.findVisualEntry(aObject) != null;
		}
		
		/// <summary>
		/// A linear search by reference that returns the first matching entry or null; HasObject,
		/// AddObject, RemoveObject and InvalidateObject all rely on it.
		/// </summary>
		public GraphObjectLayerEntry findVisualEntry(GraphObject aObj)
		{
			List<GraphObjectLayerEntry> wrappers = this.maObjects;
			if (wrappers != null)
			{
				foreach (GraphObjectLayerEntry container in wrappers)
				{
					if (container.get_object() == aObj)
					{
						return container;
					}
				}
			}
			
			return null;
		}

		public GraphPaperGrid Grid { get { return this.mGrid; } }

		/** True, if the axis lines are shown on a non isometric dot paper. */
		public bool ShowAxes
		{
			get { return this.mbShowAxes; }
			// Each of these three setters calls updateAxes, so rulers and grid mode stay in line
			// with whichever flag changed last.
			set { this.mbShowAxes = value; this.updateAxes(); }
		}

		/** True, if the grid lines are shown. */
		public bool ShowGrid
		{
			// Delegates to the grid, so it needs Create to have built mGrid.
			get { return this.mGrid.getShowGrid(); }
			set { this.mGrid.setShowGrid(value); this.updateAxes(); }
		}

		/** True, if we want to draw only the dot paper lines which intersect at grid nodes. */
		public bool IsometricDotPaper
		{
			get { return this.mbIsometricDotPaper; }
			set { this.mbIsometricDotPaper = value; this.updateAxes(); }
		}
		
		/// <summary>
		/// Registered controllers are told about every invalidated and removed object; the same
		/// controller can be added twice.
		/// </summary>
		public void AddMeasurementTip(MeasurementTipController aController)
		{
			this.mMeasurementTips.Add(aController);
		}
		
		public void RemoveMeasurementTip(MeasurementTipController aController) 
		{
			int index = this.mMeasurementTips.IndexOf(aController);
			if ((index >= 0))
			{
				this.mMeasurementTips.RemoveAt(index);
			}
		}

		/// <summary>
		/// Rulers and their labels show only when axes are on and isometric mode is off; for
		/// example ShowAxes true with IsometricDotPaper true hides both rulers.
		/// </summary>
		private void updateAxes()
		{
			bool bShowAxes = this.ShowAxes && !this.IsometricDotPaper;
			
			this.mHorzRuler.setShowRuler(bShowAxes);
			this.mHorzRuler.setShowLabels(bShowAxes);
			
			this.mVertRuler.setShowRuler(bShowAxes);
			this.mVertRuler.setShowLabels(bShowAxes);
			
			this.mGrid.setIsometricDotPaper(this.IsometricDotPaper);
		}
		
		/** True, if the tool should autodeactivate. */
		public bool AutoDeactivateTools
		{
			get { return this.mbAutoDeactivateTools; }
			set { this.mbAutoDeactivateTools = value; }
		}
		
		public bool AssignLabels
		{
			get { return this.mbAssignLabels; }
			set { this.mbAssignLabels = value; }
		}

		public GraphLoupeObject CreateLoupe()
		{
			// Only one loupe exists at a time; repeated calls return the same instance and raise
			// ShowHideLoupe only on creation.
			if (this._loupe == null)
			{
				GraphLoupeObject _loupe = new GraphLoupeObject(this, this.Converter, this.Styles);
				
				this._loupe = _loupe;
				
				if (this.ShowHideLoupe != null)
				{
					this.ShowHideLoupe(this, EventArgs.Empty);
				}
			}
			
			return this._loupe;
		}

		public void RemoveLoupe(GraphLoupeObject aObj)
		{
			// Disposes and forgets the current loupe, if any, and raises ShowHideLoupe; with no
			// loupe nothing happens.
			if (this._loupe != null)
			{
				this._loupe.Dispose();
				this._loupe = null;
				
				if (this.ShowHideLoupe != null)
				{
					this.ShowHideLoupe(this, EventArgs.Empty);
				}
			}
		}

		public bool IsLoupeVisible { get { return this._loupe != null; } }

		public Common.Core.IFactory<GraphTextLabel> RuleLabelFactory { get { return this.mRuleLabelFactory; } }
		public ObjectsIntersectionRegistry Intersections { get { return this.mIntersections; } }
		
		public void Create()
		{
			// The converter comes first because the layers, instruments and the Changed handler
			// all depend on it.
			this.mConverter = new CoordinateConverter();
			this.mConverter.Changed += this.onConverterChange;
			
			this.mInstruments = new GraphInstrumentManager(this);
			
			this.Presets.setOption(GraphPaperPresetKey.Width, 2);
			this.Presets.setOption(GraphPaperPresetKey.CompassWidth, 1);
			this.Presets.setOption(GraphPaperPresetKey.Style, EnumFormatters.FLineStyle.ToString(Geometry.Core.Painters.LineStyle.Solid));
			// These presets set starting values for newly drawn objects: line width 2, compass
			// width 1, solid style and the intersection angle setting.
			this.Presets.setOption(GraphPaperPresetKey.IntersectionAngles, "1234");
			
			this.mIntersections = new ObjectsIntersectionRegistry();
			
			this.mControllers = new GraphTouchControllersManager();
			// The controllers manager is registered with the native view as the receiver of touch
			// input.
			this.nativeView.AddTouchClient(this.mControllers);
			
			GraphMoveScaleController _scaleController = new GraphMoveScaleController();
			_scaleController.Paper = this;
			
			// The move and scale controller is both the initial active controller and the fallback
			// used when no other controller is active.
			this.mControllers.Activate(_scaleController);
			this.mControllers.FallbackController = _scaleController;
			
			this.createLayers();
			
			// Runs last, after layers and selection exist.
			this.mInstruments.ActivateDefault();
		}
		
		private void createLayers()
		{
			// The grid layer is added before the objects layer, so RenderTo and Render process it
			// first.
			this.mGridLayer = new GraphLayer(this, this.mConverter, this.nativeView.CreateLayer());
			this.AddLayer(this.mGridLayer);

			this.mObjectsLayer = new GraphObjectsLayer(this, this.mConverter, this.nativeView.CreateLayer());
			this.AddLayer(this.mObjectsLayer);
			
			// Selection is drawn on the objects layer itself rather than on a separate layer.
			this.mSelectionLayer = this.mObjectsLayer;
			
			this.mGrid = new GraphPaperGrid(this.mStyles);
			this.mGridLayer.addObject(this.mGrid);
			
			this.mRuleLabelFactory = new GraphTextLabelFactory(this.nativeView.LabelFactory);
			
			this.mHorzRuler = new HorizontalRuler(this.mRuleLabelFactory, this.mStyles);
			this.mGridLayer.addObject(this.mHorzRuler);
			
			this.mVertRuler = new VerticalRuler(this.RuleLabelFactory, this.mStyles);
			this.mGridLayer.addObject(this.mVertRuler);
			
			this.mSelection = new GraphSelectionManager(this, this.mSelectionLayer, this.RuleLabelFactory);
		}
		
		/// <summary>
		/// commitProperties runs on the target layer only, or on every layer when the target is
		/// null.
		/// </summary>
		public void Validate(IGraphLayer layerTarget)
		{
			List<IGraphLayer> layers = this.maLayers;
			if (layers != null)
			{
				foreach (IGraphLayer layer in layers)
				{
					if ((layer == layerTarget) || (layerTarget == null))
					{
						layer.commitProperties();
					}
				}
			}	
		}
		
		public void InvalidateDisplayList()
		{
			this.nativeView.Invalidate();
		}
		
		public void Render(IGraphics g, IGraphLayer layerTarget, bool repaint = false)
		{
			// A size change is detected by comparing the converter's stored screen size with the
			// view bounds; repaint forces the same full path.
			bool bResized = this.mConverter.ScreenWidth != this.nativeView.Bounds.Width ||
							this.mConverter.ScreenHeight != this.nativeView.Bounds.Height ||
							repaint;
							
			this.mConverter.ScreenWidth = this.nativeView.Bounds.Width;
			this.mConverter.ScreenHeight = this.nativeView.Bounds.Height;
			
			if (bResized)
			{
				this.nativeView.InvalidateProperties();
			}
			
			// After a resize every layer is invalidated and redrawn; otherwise only the target
			// layer, or all layers when the target is null, are updated.
			foreach (IGraphLayer layer in this.maLayers)
			{
				if (bResized)
				{
					layer.invalidateDisplayList();
				}
				
				if (bResized || (layer == layerTarget) || (layerTarget == null))
				{
					layer.updateDisplayList(g);
				}
			}
		}
		
		/// <summary>
		/// Any change to scale, offsets or units invalidates every layer and every grid and object
		/// entry, because all screen positions depend on the converter.
		/// </summary>
		private void onConverterChange(object sender, System.EventArgs args)
		{
			foreach (IGraphLayer layer in this.maLayers)
			{
				layer.invalidateProperties();
				layer.invalidateDisplayList();
			}

			// explicitly invalidate the grid and the objects
			this.mGridLayer.invalidateAll();
			this.mObjectsLayer.invalidateAll();
		}

		public void AnimateScrollTo(float x, float y) { this.nativeView.AnimateScrollTo(x, y); }

		/// <summary>
		/// Added to or subtracted from Converter.Scale by ZoomIn and ZoomOut.
		/// </summary>
		private const double ZOOM_STEP = 10;
		
		private CoordinateConverter mConverter = null;
		private GraphInstrumentManager mInstruments = null;
		private ObjectsIntersectionRegistry mIntersections = null;
		private INativeView nativeView = null;
		
		private GraphTouchControllersManager mControllers = null;
		
		private GraphPaperGrid mGrid = null;
		private GraphLayer mGridLayer = null;
		
		private HorizontalRuler mHorzRuler = null;
		
		private GraphLayer mObjectsLayer = null;
		
		private List<MeasurementTipController> mMeasurementTips = new List<MeasurementTipController>();
		
		private GraphPaperPresets mPresets = new GraphPaperPresets();
		private List<IGraphLayer> maLayers = new List<IGraphLayer>();
		/// <summary>
		/// Entries in drawing order, one per object on the canvas; MoveToTop keeps this order in
		/// line with the objects layer.
		/// </summary>
		private List<GraphObjectLayerEntry> maObjects = new List<GraphObjectLayerEntry>();
		
		private Common.Core.IFactory<GraphTextLabel> mRuleLabelFactory = null;
		
		private GraphSelectionManager mSelection = null;
		/// <summary>
		/// Points at the same layer as mObjectsLayer once createLayers runs.
		/// </summary>
		private GraphLayer mSelectionLayer = null;
		
		private IMobileStyleManager mStyles = null;
		private UndoRedoManager mUndoRedo = null;
		
		private VerticalRuler mVertRuler = null;
		
		private bool mbAssignLabels = true;
		private bool mbAutoDeactivateTools = true;
		
		/** True, if the axes display is enabled. */
		private bool mbShowAxes = true;
		
		/** True, if the dot paper is set to isometric mode. */
		private bool mbIsometricDotPaper = false;
		
		/** If true, then we cannot change the view of this paper by a move scale controller. */
		private bool mbViewLocked = false;
		
		/// <summary>
		/// Non-null exactly while a loupe is shown, which IsLoupeVisible reports.
		/// </summary>
		private GraphLoupeObject _loupe = null;
		
	}
}
