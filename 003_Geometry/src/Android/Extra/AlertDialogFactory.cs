/*
 * Builds and shows support-library alert dialogs: a yes/cancel confirmation and an information box
 * with a single OK button. Each Information overload turns its resource ids into text and passes
 * the result on to the string-title overload, which builds the dialog.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Extra
{
	class AlertDialogFactory
	{
		public AlertDialogFactory ()
		{
		}

		/// <summary>
		/// A titleId of 0 means no title. actionYes is invoked without a null check, so callers
		/// must supply it. actionNo may be null, and then cancel only dismisses the dialog.
		/// </summary>
		public static void ShowConfirmation(Context context, int titleId, string message, Action actionYes, Action actionNo)
		{
			var dlg = new Android.Support.V7.App.AlertDialog.Builder (context);
			if (titleId != 0) dlg.SetTitle (titleId);
			dlg.SetMessage (message);
			dlg.SetPositiveButton (Resource.String.btn_confirm_yes, (sender, e) => { actionYes (); });
			dlg.SetNegativeButton (Resource.String.cancel, (sender, e) => { if (actionNo != null) actionNo (); });
			dlg.Create ().Show ();
		}

		public static void Information(Context context, int titleId, int messageId, Action closeHandler = null)
		{
			Information (context, titleId, context.Resources.GetString (messageId), closeHandler);
		}
			
		public static void Information(Context context, int titleId, string message, Action closeHandler = null)
		{
			// A zero id becomes a null title, which the string overload treats as no title at all.
			string title = titleId == 0 ? null : context.Resources.GetText (titleId);
			Information (context, title, message, closeHandler);
		}

		public static void Information(Context context, string title, string message, Action closeHandler = null)
		{
			var dlg = new Android.Support.V7.App.AlertDialog.Builder (context);
			if (title != null) dlg.SetTitle (title);
			dlg.SetMessage (message);
			dlg.SetPositiveButton (Resource.String.dialog_ok, (sender, e) => { 
				if (closeHandler != null) closeHandler(); 
			});
			dlg.Create ().Show();
		}
	}
}
