/*
 * Holds one theme record as get/set properties over private fields: three Color values stored as
 * free-form strings, two foreground values as int?, and a nullable status, with no check that any
 * string is a valid colour.
 */
namespace SelmeLor
{
    // Theme table
    public class Theme
    {
        private int id;
        private string color1;
        private string color2;
        private string color3;
        private int? foreColor;
        private int? gForeColor;
        private int? status;

        public int ID { get => id; set => id = value; }
        public string Color1 { get => color1; set => color1 = value; }
        public string Color2 { get => color2; set => color2 = value; }
        public string Color3 { get => color3; set => color3 = value; }
        public int? ForeColor { get => foreColor; set => foreColor = value; }
        public int? GForeColor { get => gForeColor; set => gForeColor = value; }
        public int? Status { get => status; set => status = value; }
    }
}
