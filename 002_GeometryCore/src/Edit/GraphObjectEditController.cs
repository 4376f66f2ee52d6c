/*
 * Routes property editing of any graph object to a type-specific handler and groups the resulting
 * changes into one undo step. A caller opens an edit with startEditObject, which creates a fresh
 * undo command. It then builds the panel and commits parameters through the handler that
 * getHandler picks, and finally calls stopEditObject to push the collected atoms to the paper's
 * undo manager. After each commit the affected object, or its owner, is invalidated so the paper
 * redraws it.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using Geometry.Core.Model;

namespace Geometry.Core.Edit
{
	#region PropertiesController

	//on call editors
	public class GraphObjectEditController : UIController
	{
		GraphPaper mPaper;
		/// <summary>
		/// The object of the current edit session; it is null outside a start/stop pair.
		/// </summary>
		private GraphObject mEditedObject;
		/// <summary>
		/// Collects the atoms from every commit of one session. It is created by startEditObject
		/// and set to null once it is handed to the undo manager.
		/// </summary>
		protected UndoRedoCommand mUndoCommand;


		/// <summary>
		/// The handlers are consulted in the order they are registered.
		/// </summary>
		List<ObjectPropertiesHandler> maHandlers = new List<ObjectPropertiesHandler>();

		/// <param name="canEditAnnotations"> If set to <c>true</c>, annotation texts and metric labels can be edited as well</param>
		public GraphObjectEditController(GraphPaper aPaper, bool canEditAnnotations = false)
		{
			mPaper = aPaper;
			maHandlers.Add(new PointPropertiesHandler(aPaper));
			maHandlers.Add(new LinePropertiesHandler(aPaper, GraphObjectType.Line));
			maHandlers.Add(new LinePropertiesHandler(aPaper, GraphObjectType.PolygonLine));
			maHandlers.Add(new LinePropertiesHandler(aPaper, GraphObjectType.Side));
			maHandlers.Add(new LinePropertiesHandler(aPaper, GraphObjectType.RadiusLine));
			maHandlers.Add(new LinePropertiesHandler(aPaper, GraphObjectType.ChordLine));
			maHandlers.Add(new VertexPropertiesHandler(aPaper));
			maHandlers.Add(new AnglePropertiesHandler(aPaper));
			maHandlers.Add(new PolygonPropertiesHandler(aPaper, GraphObjectType.Triangle));
			maHandlers.Add(new PolygonPropertiesHandler(aPaper, GraphObjectType.Quadrangle));
			maHandlers.Add(new PolygonPropertiesHandler(aPaper, GraphObjectType.Polygon));
			maHandlers.Add(new RegularPolygonPropertiesHandler(aPaper));
			maHandlers.Add(new CirclePropertiesHandler(aPaper));
			maHandlers.Add(new IntersectionPropertiesHandler(aPaper));
			maHandlers.Add(new ArcPropertiesHandler(aPaper));
			maHandlers.Add(new EllipsePropertiesHandler(aPaper));
			maHandlers.Add(new FreehandPropertiesHandler(aPaper));
			maHandlers.Add(new ParabolaPropertiesHandler(aPaper));
			maHandlers.Add(new HyperbolaPropertiesHandler(aPaper));
			maHandlers.Add(new PlainHyperbolaPropertiesHandler(aPaper));
			maHandlers.Add(new PolylinePropertiesHandler(aPaper));
			
			if (canEditAnnotations)
			{
				// The annotation handlers go last, so every other handler is asked first.
				maHandlers.Add(new AnnotationTextPropertiesHandler(aPaper));
				maHandlers.Add(new MetricLabelPropertiesHandler(aPaper));	
			}
		}

		public override void initialize()
		{
			base.initialize();
		}

		public override void finalize()
		{
			
		}

		public void startEditObject(GraphObject aObject, double adLocalX, double adLocalY)
		{
			mEditedObject = aObject;
			mUndoCommand = new UndoRedoCommand();
			
		}

		public List<Common.Core.CategoryMetaData> buildParameters(GraphObject aObject)
		{
			return getHandler(aObject).buildParameters(aObject);
		}

		/// <summary>
		/// startEditObject must have run first: with no command, a handler that returns atoms would
		/// make this method throw.
		/// </summary>
		public void commitParameter(GraphObject aObject, Common.Core.ParameterMetaData aParam)
		{
			List<IUndoRedoAtom> loaAtoms = getHandler(aObject).commitParameter(aObject, aParam);
			if (loaAtoms != null)
			{
				foreach (IUndoRedoAtom loIUndoRedoAtom in loaAtoms)
				{
					mUndoCommand.addAtom(loIUndoRedoAtom);
				}
			}
			
			if (mEditedObject != null)
			{
				if (mEditedObject.Owner != null)
				{
					mPaper.InvalidateObject(mEditedObject.Owner);		// fix invalidation, since angle parameters seem to act on
					                                                    // parent
				}
				else
				{
					mPaper.InvalidateObject(mEditedObject);
				}
			}
			else
			{
				// With no open edit, the top object of the ownership chain is redrawn instead.
				mPaper.InvalidateObject(aObject.TopOwner);
			}
		}

		public void stopEditObject(bool deleted = false)
		{
			if (mEditedObject != null)
			{
				// An empty or deleted edit keeps its command object, which the next
				// startEditObject replaces.
				if (mUndoCommand != null && !mUndoCommand.getIsEmpty() && !deleted) // If the object gets deleted we don't need to record it in the log.
				{
					mPaper.UndoRedoManager.addCommand(mUndoCommand);
					mUndoCommand = null;
				}
				mEditedObject = null;
			}
		}

		public GraphPaper getPaper()
		{
			return mPaper;
		}
		
		/// <summary>
		/// Returns the first handler whose handlesObject accepts the object, or null when none
		/// does, in which case buildParameters and commitParameter throw.
		/// </summary>
		public ObjectPropertiesHandler getHandler(GraphObject aObject)
		{
			if (maHandlers != null)
			{
				foreach (ObjectPropertiesHandler lobj in maHandlers)
				{
					if (lobj.handlesObject(aObject))
					{
						return lobj;
					}
				}
			}

			return null;
		}
	}

	#endregion
}
