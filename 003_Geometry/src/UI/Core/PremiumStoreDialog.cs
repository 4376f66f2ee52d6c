/*
 * Alert dialog that shows the premium store layout, with a cancel button and a buy button labelled
 * with the premium product's price. Buying hands off to the app's store, and this dialog closes
 * when the purchase callback runs or the progress dialog is cancelled.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Xamarin.InAppBilling;

namespace Geometry.UI.Core
{
	internal class PremiumStoreDialog : AlertDialog
	{
		public PremiumStoreDialog (Context context) : base (context)
		{
			Init ();
		}

		private void Init ()
		{
			var inflater = (LayoutInflater)Context.GetSystemService (Context.LayoutInflaterService);
			View view = inflater.Inflate (Resource.Layout.premium_store, null);
			SetView (view);
			SetTitle (Resource.String.InstrumentStorePremiumTitle);

			SetButton ((int)DialogButtonType.Negative, Context.Resources.GetText (Resource.String.InstrumentStoreCancel), 
				new EventHandler<DialogClickEventArgs> (delegate {
					Dismiss ();
				}));

			// The premium product must already be available at this point, since its Price fills
			// in the buy button's label.
			var product = GeometryPadApp.Instance.PremiumFeaturesProduct;

			SetButton ((int)DialogButtonType.Positive, 
				string.Format (Context.Resources.GetString (Resource.String.InstrumentStoreBuy), product.Price), 
				new EventHandler<DialogClickEventArgs> (delegate {
					Buy ();
				}));
		}

		private void Buy ()
		{
			var dlg = new ProgressDialog (Context);
			dlg.SetProgressStyle (ProgressDialogStyle.Spinner);
			dlg.CancelEvent += delegate {
				dlg.Dismiss ();
				this.Dismiss ();
			};
			GeometryPadApp.Instance.Store.BuyPremiumPack (() => {
				dlg.Dismiss ();
				this.Dismiss ();
			});
		}

	}
}
