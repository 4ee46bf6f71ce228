/*
 * Describes a theme's settings as auto-implemented properties: the name and colour values as
 * unvalidated strings, a nullable DefaultStatus and a non-nullable ThemeID.
 */
namespace SelmeLor
{
    /// <summary>
    /// setting color for Theme module.
    /// </summary>
    public class ThemeHomeTran
    {
        #region Data_Member
        public string ThemeName { get; set; }
        public string BsrwColor { get; set; }
        public string PnlColor { get; set; }
        public string BtnColor { get; set; }
        public string LblFColor { get; set; }
        public string GrdBColor { get; set; }
        public string GrdFColor { get; set; }
        public string AGrdBColor { get; set; }
        public string AGrdFColor { get; set; }
        public int? DefaultStatus { get; set; }
        /// <summary>
        /// ThemeID is a plain int, so an instance built without it reads 0 rather than null.
        /// </summary>
        public int ThemeID { get; set; }
        public string ImageName { get; set; }
        #endregion
    }
}
