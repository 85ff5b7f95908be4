/*
 * Change counters of the save documents, raised each time a document is written.
 */
namespace Gravity.DontDance
{
    public class Metadata
    {
        public int playerDocVersion;
        public int inventoryDocVersion;
        public int stateDocVersion;
        public int versionDocVersion;
    }
}
