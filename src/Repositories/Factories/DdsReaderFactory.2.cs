/*
 * Holds one shared DdsReader, created once by the static constructor, for callers to reuse.
 */
using Ralmevan.SSMLEditor.Repositories.Readers;

namespace Ralmevan.SSMLEditor.Repositories.Factories
{
    public class DdsReaderFactory
    {
        public static IDdsReader Instance { get; private set; }

        static DdsReaderFactory()
        {
            Instance = new DdsReader();
        }
    }
}
