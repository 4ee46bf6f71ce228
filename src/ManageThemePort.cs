/*
 * Holds theme settings (an id, a name, eight color strings, an image name and a default flag) and
 * a pair made of a current version number and a default theme id. Neither class is marked
 * [DataContract], so DataContractSerializer treats both under its rules for unmarked types rather
 * than as opted-in contracts. Every property simply stores and returns its field.
 */
using System.Runtime.Serialization;

namespace SelmeLor
{
    public class HTThemes
    {
        int _ThemeID;
        string _ThemeName;
        /// <summary>
        /// Colors are kept as strings with no parsing, so whatever format the caller chooses passes
        /// through unchanged.
        /// </summary>
        string _BsrwColor;
        string _PnlColor;
        string _BtnColor;
        string _LblFColor;
        string _GrdBColor;
        string _GrdFColor;
        string _AGrdBColor;
        string _AGrdFColor;
        string _ImageName;
        /// <summary>
        /// DefaultStatus is an int with no check; nothing here stops several themes from carrying
        /// the same value.
        /// </summary>
        int _DefaultStatus;

         [DataMember]
        public int ThemeID
        {
            get { return _ThemeID; }
            set { _ThemeID = value; }
        }

         [DataMember]
        public string ThemeName
        {
            get { return _ThemeName; }
            set { _ThemeName = value; }
        }

         [DataMember]
        public string BsrwColor
        {
            get { return _BsrwColor; }
            set { _BsrwColor = value; }
        }

         [DataMember]
        public string PnlColor
        {
            get { return _PnlColor; }
            set { _PnlColor = value; }
        }

         [DataMember]
        public string BtnColor
        {
            get { return _BtnColor; }
            set { _BtnColor = value; }
        }

         [DataMember]
        public string LblFColor
        {
            get { return _LblFColor; }
            set { _LblFColor = value; }
        }

         [DataMember]
        public string GrdBColor
        {
            get { return _GrdBColor; }
            set { _GrdBColor = value; }
        }

         [DataMember]
        public string GrdFColor
        {
            get { return _GrdFColor; }
            set { _GrdFColor = value; }
        }

         [DataMember]
        public string AGrdBColor
        {
            get { return _AGrdBColor; }
            set { _AGrdBColor = value; }
        }

         [DataMember]
        public string AGrdFColor
        {
            get { return _AGrdFColor; }
            set { _AGrdFColor = value; }
        }

         [DataMember]
        public string ImageName
        {
            get { return _ImageName; }
            set { _ImageName = value; }
        }

         [DataMember]
        public int DefaultStatus
        {
            get { return _DefaultStatus; }
            set { _DefaultStatus = value; }
        }
    }

    public class HTCurrentVersion
    {
        int _CurrentVersion;
        /// <summary>
        /// DefaultThemeID is not checked against any HTThemes.ThemeID, so it can name a theme that
        /// does not exist in the list.
        /// </summary>
        int _DefaultThemeID;

        [DataMember]
        public int CurrentVersion
        {
            get { return _CurrentVersion; }
            set { _CurrentVersion = value; }
        }

        [DataMember]
        public int DefaultThemeID
        {
            get { return _DefaultThemeID; }
            set { _DefaultThemeID = value; }
        }
    }
}
