/*
 * Callback through which an editor applies one parameter to a graph object.
 */
using Geometry.Core.Model;
using Common.Core;

namespace Geometry.Core.Events {
    public interface IObjectEditorCallback {
        void applyParameter(GraphObject obj, ParameterMetaData aParam);
    }
}
