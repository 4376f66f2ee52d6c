/*
 * Shows editable properties for the selected objects, with the title taken from the handler of the
 * first object in the list. Objects with metrics get a spinner that switches between a style page
 * and a metrics page, and each switch builds a new adapter. While the view exists, the fragment
 * listens to the paper's ObjectChanged event. When a listed object changes on the metrics page, it
 * rebuilds the list once after a delay, gathering the changes that arrive in between. The delete
 * button removes only the first object and closes the fragment.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Geometry.Core.Controllers;
using Geometry.Core.Edit;
using Geometry.Core.Model;

namespace Geometry.UI.Fragments
{
    public class GraphObjectPropertiesFragment : ObjectPropertiesFragment
    {        
        private GraphObjectEditController _controller;        
        private List<GraphObject> _objList;
        private EditObjectToolController _toolController;
        private ObjectPropertyPage _page;
        /// <summary>
        /// Non-null while a rebuild is scheduled; clearing it cancels a rebuild that is still
        /// waiting.
        /// </summary>
        private Handler _updateHandler = null;
        /// <summary>
        /// Delay in milliseconds, as PostDelayed expects.
        /// </summary>
        private const long UpdateDelay = 500;

        public GraphObjectPropertiesFragment()
        {
        }

        public GraphObjectPropertiesFragment(GraphObjectEditController controller, EditObjectToolController editController, List<GraphObject> objList)
        {
            _controller = controller;
            _toolController = editController;
            _objList = objList;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {            
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // With the parameterless constructor there is no controller, so the base view is
            // returned as is.
            if (_controller == null)
                return view;
            
            // Register for the object changed event. This updates then numeric field for some objects such as areas.
            _controller.getPaper().ObjectChanged += OnObjectChanged;
            
			// There may be more than 1 object selected, but just display the fill/line properties of the first one.
			var obj = _objList [0];

            // Set the title label to indicate the handler type and object name.
            view.FindViewById<TextView>(Resource.Id.txtTitle).Text = _controller.getHandler(obj).getPropertiesTitle(obj);

            var imageButton = view.FindViewById<ImageButton>(Resource.Id.btnDelete);
            imageButton.Click += (sender, e) =>
            {
                GraphPaperTools.RemoveObject(_controller.getPaper(), obj);
                OnDone();
            };

            if (HasMetrics(obj))
            {
                // Initialize the spinner list.
                var styleList = view.FindViewById<Spinner>(Resource.Id.formatSpinner);
                // Position 0 is the style page and position 1 the metrics page, matching the
                // handler below.
                styleList.Adapter = new ArrayAdapter<String>(Activity, Resource.Layout.simple_spinner_dropdown_item, Resource.Id.spinnerText,
                    new String[]{Resources.GetString(Resource.String.ObjectPropStyleList),
                        Resources.GetString(Resource.String.ObjectPropMetricList)});

                styleList.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
                {
                    if (e.Position == 0)
                        RebuildList(inflater, ObjectPropertyPage.Styles);
                    else if (e.Position == 1)
                        RebuildList(inflater, ObjectPropertyPage.Metrics);
                };
            }
            else
                view.FindViewById<View>(Resource.Id.formatSpinnerLayout).Visibility = ViewStates.Invisible;

            // The list always starts on the style page, so metric rebuilds begin only after the
            // user switches.
            RebuildList(inflater, ObjectPropertyPage.Styles);
            RetainInstance = false;
            return view;
        }

        /// <summary>
        /// Clearing _updateHandler makes a rebuild that is already posted skip itself before it
        /// reads View; unsubscribing stops new ones being scheduled.
        /// </summary>
        public override void OnDestroyView()
        {
            _updateHandler = null;
            if (_controller != null)
                _controller.getPaper().ObjectChanged -= OnObjectChanged;
            base.OnDestroyView();
        }

        // Create an adapter for editing the numeric fields for a GraphObject and set it as the list adapter.
        private void RebuildList(LayoutInflater inflater, ObjectPropertyPage page)
        {
            _page = page;
            var adapter = new GraphObjectPropertyListAdapter((Activity)inflater.Context, _controller, _toolController, _objList, page);
            _list.Adapter = adapter;
        }

        // Some objects have no numeric fields (e.g. Freehand)
        private bool HasMetrics(GraphObject obj)
        {
            // Freehand and Label objects have no metrics page, so they get no spinner.
            switch(obj.Type)
            {
                case Geometry.Core.Model.GraphObjectType.Freehand:
                case Geometry.Core.Model.GraphObjectType.Label:
                    return false;
            }

            return true;
        }

        private void OnObjectChanged(object sender, Geometry.Core.Events.GraphObjectEventArgs e)
        {
            // Example: three changes within 200 ms. The first creates the handler and posts a
            // rebuild, the next two see it is set and are ignored, and 500 ms later one rebuild
            // runs and clears it.
            if (_page == ObjectPropertyPage.Metrics && _objList.IndexOf(e.Object) >= 0 && _updateHandler == null)
            {
                _updateHandler = new Handler();
                _updateHandler.PostDelayed(() =>
                {
                    if (_updateHandler != null)
                    {
                        RebuildList(LayoutInflater.From(View.Context), _page);
                        _updateHandler = null;
                    }
                }, UpdateDelay);
            }
        }


    }
}
