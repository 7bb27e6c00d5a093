/*
 * Wraps one scanned file as an import page whose display text is the file name.
 */
using System.IO;

namespace EVNENIA
{
    public class TransportImportPage
    {
        public FileInfo File = null;

        public TransportImportPage(FileInfo f)
        {
            File = f;
        }

        /// <summary>
        /// This throws if File is null.
        /// </summary>
        public string Text {
            get
            {
                return File.Name;

            }
        
        }

    }
}
