/*
 * Builds an alert dialog from the welcome_dialog layout. It shows the app name, the school and a
 * license-count line, and its OK button simply dismisses it.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Geometry.UI.Core
{
    public class WelcomeScreenDialog : AlertDialog
    {
        public WelcomeScreenDialog(Context context, string school, int licenses) : base(context)
        {
            // Init runs in the constructor, so the content is ready before Show is called.
            Init(school, licenses);
        }

        void Init(string school, int licenses)
        {
            // "layout_inflater" is the system service name for the LayoutInflater.
            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService("layout_inflater");
            View view = inflater.Inflate(Resource.Layout.welcome_dialog, null);
            SetView(view);

            SetTitle(Resource.String.app_name_admin);
            SetButton((int)DialogButtonType.Positive, Context.Resources.GetText(Resource.String.button_ok), (object sender, DialogClickEventArgs e) =>
            {
                Dismiss();
            });

            view.FindViewById<TextView>(Resource.Id.welcome_text).Text = GeometryPadApp.Instance.Name;
            view.FindViewById<TextView>(Resource.Id.school_text).Text = school;
            var licenseText = Context.Resources.GetString(Resource.String.license_info);
            // The license count is substituted into the resource's format placeholders. A
            // malformed format string in that resource makes string.Format throw a
            // FormatException.
            licenseText = string.Format(licenseText, licenses);
            view.FindViewById<TextView>(Resource.Id.license_text).Text = licenseText;
        }
    }
}
