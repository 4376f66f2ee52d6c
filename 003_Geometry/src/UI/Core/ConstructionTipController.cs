/*
 * Shows construction tips as long Android toasts at the top centre of the screen, below the action
 * bar. The base class receives the view's paper. Tips are shown only while the "showTips" setting
 * is true, which is its default.
 */
using System;
using Geometry.Core.View;
using Android.Widget;
using Android.Content;
using Geometry.UI.Core.Options;
using Android.App;
using Android.Views;
using Android.Runtime;

namespace Geometry.UI.Core
{
    public class ConstructionTipController : ConstructionTipControllerBase
    {
        public ConstructionTipController(GraphPaperView view)
            : base(view.Paper)
        {
            _view = view;
        }

        GraphPaperView _view;
        Toast _tip;

        protected override bool IsTipEnabled
        {
            get
            {
                return Geometry.UI.Core.Options.Settings.Instance.GetBool("showTips", true);
            }
        }

        protected override void HideTip()
        {
            if (_tip != null)
                _tip.Cancel();
        }

        /// <summary>
        /// Resolves a string resource id to text and shows it through the string overload.
        /// </summary>
        void ShowTip(int resId)
        {
            ShowTip(_view.Context.Resources.GetString(resId));
        }

        protected override void ShowTip(string text)
        {
            // Only the latest toast is kept in _tip, so HideTip cancels that one alone.
            _tip = Toast.MakeText(_view.Context, text, ToastLength.Long);
            var attrs = _view.Context.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.ActionBarSize });
            var actionBarHeight = attrs.GetDimension(0, 0);
            // The offset from the top is the theme's action bar height plus the menu_offset
            // dimension. The attribute lookup yields 0 when the theme does not define that size.
            _tip.SetGravity(GravityFlags.CenterHorizontal | GravityFlags.Top, 0, (int)(_view.Context.Resources.GetDimension(Resource.Dimension.menu_offset) + actionBarHeight));
            _tip.Show();
        }
    }
}
