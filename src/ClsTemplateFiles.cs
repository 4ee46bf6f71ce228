/*
 * Holds serializable descriptions of template files and their folder. ClsTemplateFileFolders
 * carries one folder path, and ClsTemplateFile carries a template's name, local and server paths,
 * size and hash text. Both are plain property bags: each [DataMember] property stores and returns
 * its backing field unchanged, with no checks on paths, size or hash.
 */
namespace SelmeLor
{
    using System;
    using System.Data.SqlClient;
    using System.Runtime.Serialization;

    [DataContract()]
    public class ClsTemplateFileFolders
    {
        private string _TemplatePath;
        [DataMember()]
        public string TemplatePath
        {
            get
            {
                return this._TemplatePath;
            }
            set
            {
                this._TemplatePath = value;
            }
        }
    }

    [DataContract()]
    public class ClsTemplateFile
    {
        private string _TemplateName;
        private string _TemplateLocalPath;
        private string _TemplateServerPath;
        /// <summary>
        /// FileSize is a long, so sizes past the int limit of 2,147,483,647 still fit. It stays 0
        /// when it is never set or is absent from an incoming message.
        /// </summary>
        private long _FileSize;
        /// <summary>
        /// The hash is stored as text; this class neither computes it nor compares it with the
        /// file.
        /// </summary>
        private string _HashCode;

        [DataMember()]
        public string TemplateName
        {
            get
            {
                return this._TemplateName;
            }
            set
            {
                this._TemplateName = value;
            }
        }

        [DataMember()]
        public string TemplateLocalPath
        {
            get
            {
                return this._TemplateLocalPath;
            }
            set
            {
                this._TemplateLocalPath = value;
            }
        }

        [DataMember()]
        public string TemplateServerPath
        {
            get
            {
                return this._TemplateServerPath;
            }
            set
            {
                this._TemplateServerPath = value;
            }
        }

        [DataMember()]
        public long FileSize
        {
            get
            {
                return this._FileSize;
            }
            set
            {
                this._FileSize = value;
            }
        }

        [DataMember()]
        public string HashCode
        {
            get
            {
                return this._HashCode;
            }
            set
            {
                this._HashCode = value;
            }
        }
    }
}
