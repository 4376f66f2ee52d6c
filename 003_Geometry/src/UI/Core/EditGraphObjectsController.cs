/*
 * Opens and closes an object's property panel whenever an editable object is selected on the
 * paper. It builds one GraphObjectEditController and one EditObjectToolController for the paper
 * and shares them with each properties fragment it creates. Selecting an object resets the paper
 * to its default instrument, starts an edit, and adds the fragment to the container. The
 * fragment's Done event, or a call to CloseObjectSettings, ends the edit and removes whatever
 * fragment is in the container.
 */
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;

using Geometry.Core.Edit;
using Geometry.Core.Model;
using Geometry.Core.Events;

using Geometry.UI.Fragments;
using Geometry.Core.Controllers;
using Common.Core;
using Geometry.Core;

namespace Geometry.UI.Core
{
	public class EditGraphObjectsController
	{
		private GraphPaperDocumentView _view;
		private int _containerId;
		private GraphObjectEditController _controller;
		private EditObjectToolController _editController;
		private ObjectPropertiesFragment _propertiesFragment;
		private GraphObject _object;
		private GraphObject _objectPart;
		
		public EditGraphObjectsController(GraphPaperDocumentView view, int containerId) {
			_view = view;
			_containerId = containerId;
			_controller = new GraphObjectEditController(view.PaperView.Paper, true);
			_controller.initialize();
			_editController = new EditObjectToolController(view.PaperView.Paper);
			
			_view.PaperView.Paper.ObjectSelected += delegate (object sender, GraphSelectionEventArgs e) {
				if (CanEditObject(e.graphObject())) {
					view.PaperView.Paper.Instruments.DefaultInstrument();
					ShowObjectSettings(e.graphObject(), e.ObjectPart);
				}
			};
		}

		/// <summary>
		/// An object counts as editable only when the edit controller has a handler for it.
		/// </summary>
		protected bool CanEditObject(GraphObject obj) {
			return _controller.getHandler(obj) != null;
		}
		
		private void ShowObjectSettings(GraphObject obj, Geometry.Core.Model.GraphObject objectPart) {
			// Selecting the same object and part again leaves the open panel as it is.
			if (_object == obj && _objectPart == objectPart)
				return;
			
			if (_propertiesFragment != null) {
				// prevent showing 2 dialogs at a time
				CloseObjectSettings();
			}
			
			_object = obj;
			_objectPart = objectPart;
			
			// The edit must start before the fragment is built, because the fragment receives the
			// same controller.
			_controller.startEditObject(obj, 0d, 0d);
			
			var activity = _view.Context as Activity;
			FragmentTransaction ft = activity.FragmentManager.BeginTransaction();
			
			var objects = new List<GraphObject>();
			// Null entries are skipped, so the list holds zero, one or two objects.
			if (obj != null)
				objects.Add(obj);
			if (objectPart != null)
				objects.Add(objectPart);
			
			_propertiesFragment =  new GraphObjectPropertiesFragment(_controller, _editController, objects);
			ft.Add(_containerId, _propertiesFragment);
			ft.Commit();
			
			_propertiesFragment.Done += delegate {
				CloseObjectSettings();
			};
		}
		
		public void CloseObjectSettings() {
			if (_propertiesFragment != null) {
				// An object no longer on the paper (deleted from the panel) records no changes; the
				// panel and fields are cleared after it.
				_controller.stopEditObject(!_view.PaperView.Paper.HasObject(_object));
				
				var activity = _view.Context as Activity;
				// Removes the fragment currently in the container, which need not be the instance
				// stored in _propertiesFragment.
				var fragment = activity.FragmentManager.FindFragmentById(_containerId);
				if (fragment != null) {
					FragmentTransaction ft = activity.FragmentManager.BeginTransaction();
					ft.Remove(fragment);
					ft.SetTransition(FragmentTransit.FragmentFade);
					ft.Commit();
				}

				_propertiesFragment = null;
				_object = null;
				_objectPart = null;
			}
		}
	}
}
