/*
 * Parses document text into callback events and reads named properties.
 */
namespace Geometry.Core.Serialization {
    public interface IWorkbookDeserializer {
        void readDocument(string aData, IDeserializerCallback aCallback);
        string readProperty(string asName);
    }
}
