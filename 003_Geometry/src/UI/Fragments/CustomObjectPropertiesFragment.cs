/*
 * Shows a form for building a new object with a GraphObjectBuilder. It reuses the base fragment's
 * layout with the builder's title, turns the delete button into an add button, hides the format
 * spinner, and lists the builder's parameters. Pressing add asks the adapter to build the object
 * and closes the form only when one is produced; otherwise it shows the builder's error message,
 * if it has one.
 */
using System;
using Android.App;
using Android.Views;
using Android.Extra;
using Android.Widget;
using Android.OS;
using Common.Core.Resources;
using Geometry.UI.Fragments;
using Geometry.UI.Core.Builders;

namespace Geometry.UI.Fragments
{
    public class CustomObjectPropertiesFragment : ObjectPropertiesFragment
    {
        private GraphObjectBuilder _builder;
        private CustomObjectPropertyListAdapter _listAdapter;

        public CustomObjectPropertiesFragment()
        {
        }

        public CustomObjectPropertiesFragment(GraphObjectBuilder builder)
        {
            _builder = builder;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // With the parameterless constructor _builder is null, so the base view is returned
            // without this setup.
            if (_builder == null)
                return view;

            view.FindViewById<TextView>(Resource.Id.txtTitle).Text = _builder.Title;
            var imageButton = view.FindViewById<ImageButton>(Resource.Id.btnDelete);
            imageButton.SetImageResource(Resource.Drawable.ic_menu_add);
            imageButton.Click += (sender, e) =>
                {
                    OnDone();
                };

            view.FindViewById<View>(Resource.Id.formatSpinnerLayout).Visibility = ViewStates.Invisible;

            var adapter = new CustomObjectPropertyListAdapter((Activity)inflater.Context, _builder);
            _list.Adapter = adapter;

            _listAdapter = adapter;

            return view;
        }

        protected override void OnDone()
        {
            var createdObject = _listAdapter.CreateObject();
            if (createdObject == null)
            {
                if (_builder.ErrorMessageId != string.Empty)
                    AlertDialogFactory.Information(View.Context, Resource.String.NotAvailable, ResourceManager.Instance.getString(string.Empty, _builder.ErrorMessageId));

            }
            else
                base.OnDone();
        }

    }
}
