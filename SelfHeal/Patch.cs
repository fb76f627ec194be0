using System.Xml.Serialization;

namespace SelfHeal
{
    /// <summary>
    /// Represents a patch for a product.
    /// </summary>
    public class Patch
    {
        /// <summary>
        /// The title for the patch.
        /// </summary>
        private string _title;

        /// <summary>
        /// The file name of the patch.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// The url path of the patch.
        /// </summary>
        private string _urlPath;

        /// <summary>
        /// The checksum of the patch file.
        /// </summary>
        private string _fileCrc;

        /// <summary>
        /// The priority of the patch.
        /// </summary>
        private string _patchPriority;

        /// <summary>
        /// Initialize the instance of the Patch.
        /// </summary>
        public Patch(string title, string fileName, string urlPath, string fileCrc, string priority)
        {
            // Stores the arguments as given, with no null, empty or format checks, so callers must
            // pass valid values themselves.
            this._title = title;
            this._fileName = fileName;
            this._urlPath = urlPath;
            this._fileCrc = fileCrc;
            // Priority is kept as free text rather than the Priority enum, so any string is
            // accepted here and nothing ties it to None, Normal or Critical.
            this._patchPriority = priority;
        }

        /// <summary>
        /// Gets or sets a value associate with the title of the patch.
        /// </summary>
        public string Title
        {
            get
            {
                return this._title;
            }
            // The setter is public and unchecked, so the title can change after a progress or
            // completion event has already reported this patch.
            set
            {
                this._title = value;
            }
        }

        /// <summary>
        /// Gets or sets a value associate with the file name of the patch.
        /// </summary>
        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                this._fileName = value;
            }
        }

        /// <summary>
        /// Gets or sets a value associate with the URL path of the patch.
        /// </summary>
        public string UrlPath
        {
            get
            {
                return this._urlPath;
            }
            // No validation happens here; a relative path, an empty string or null is stored as is
            // and only fails when something tries to download from it.
            set
            {
                this._urlPath = value;
            }
        }

        /// <summary>
        /// Gets or sets a value associate with the checksum of the patch file.
        /// </summary>
        public string FileCrc
        {
            // The checksum is held as an opaque string; whatever compares it against the
            // downloaded file decides its format and whether case matters.
            get
            {
                return this._fileCrc;
            }
            set
            {
                this._fileCrc = value;
            }
        }

        /// <summary>
        /// Gets or sets a value associate with the priority of the patch.
        /// </summary>
        public string PatchPriority
        {
            get
            {
                return this._patchPriority;
            }
            set
            {
                this._patchPriority = value;
            }
        }
    }
}
