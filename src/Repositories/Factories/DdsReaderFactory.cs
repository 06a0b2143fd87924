/*
 * Provides a process-wide DdsReader, created once in the static constructor, for code that does
 * not use dependency injection.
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
