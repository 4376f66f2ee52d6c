/*
 * Parameterless void callback, as taken by InvokeOnUIThread.
 */
namespace Geometry.Core.UI {
    public delegate void EmptyMethodCall();
}
