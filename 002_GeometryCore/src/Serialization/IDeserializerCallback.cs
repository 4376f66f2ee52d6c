/*
 * Receiver that a deserializer calls while reading a document. Calls come in nested start and end
 * pairs for the document, objects, children and connections.
 */
using Geometry.Core.Model;

namespace Geometry.Core.Serialization {
    public interface IDeserializerCallback {
        
        void startDocument();
        bool startObject(string asId);
        void startChildren();
        void endChildren();
        void endObject();
        void endDocument();
        bool startConnection();
        void endConnection();
    }
}
