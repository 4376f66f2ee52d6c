/*
 * Completion callback with a success flag, where error defaults to null when omitted.
 */
namespace Geometry.Core.FileSystem {
    public delegate void OperationCompleteDelegate(bool result, string error = null);
}
