/*
 * Keeps a premium-pack button in the top-left of a relative layout in step with the app's premium
 * flag. Update adds the button, which opens the store, when premium features are missing, and
 * removes it once they are present. Update can be called repeatedly, because the null check on the
 * field stops a second button from being added.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Geometry.UI.Activities;
using Android.App;
using Geometry.Core.UI;
using Xamarin.InAppBilling;

namespace Geometry.UI.Core
{
	internal class PremiumFeaturesController
	{
		private RelativeLayout _container;
		private Button _buttonPremium;
		private const int Margin = 10;

		public PremiumFeaturesController (RelativeLayout container)
		{
			_container = container;

			Update ();
		}

		public void Update ()
		{
			if (GeometryPadApp.Instance.HasPremiumFeatures) {
				if (_buttonPremium != null) {
					_container.RemoveView (_buttonPremium);
					_buttonPremium = null;
				}
			} else {
				if (_buttonPremium == null) {
					_buttonPremium = new Button (_container.Context);
					_buttonPremium.SetText (Resource.String.InstrumentStorePremiumPack);
					_buttonPremium.SetTextAppearance (_container.Context, Resource.Style.PremiumSmall);
					_buttonPremium.Click += delegate {
						GeometryPadApp.Instance.ShowStore (_container.Context);
					};
					_buttonPremium.SetBackgroundResource (Resource.Drawable.premium_button_background100);
					var layoutParams = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
					// Converts 10 dip to pixels for the screen density, so 20 px at density 2;
					// only the left and top margins are set.
					var margin = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, Margin, _container.Resources.DisplayMetrics);
					layoutParams.SetMargins (margin, margin, 0, 0);
					_container.AddView (_buttonPremium, layoutParams);
				}
			}
		}
	}
}
