/*
 * Writer that mirrors the deserializer callback. Calls open and close the document, objects,
 * properties, children and connections in nested pairs, and endDocument returns the finished text.
 */
using System;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Serialization {
    public interface IWorkbookSerializer {
        
        void startDocument();

        void startObject(GraphObject aObject, string asId);
        void startProperties();
        void writeProperty(string asName, string asValue);
        void endProperties();
        void startChildren();
        void endChildren();
        void endObject();
        void startConnection(GraphObjectConnection aConnection);
        void endConnection();

        String endDocument();
    }
}
