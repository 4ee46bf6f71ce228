/*
 * Stores one record of form values as get/set pairs over private fields, with no validation or
 * defaults beyond the language's, so any string or number, including null, is kept exactly as
 * given.
 */
namespace SelmeLor
{
    // ManageForm class to represent records in the ManageForm table
    public class ManageForm
    {
        /// <summary>
        /// ID is a non-nullable int, so a new instance reads 0 until it is set, while each int?
        /// field below starts as null.
        /// </summary>
        private int id;
        private string formName;
        private string menuName;
        private string displayName;
        private int? employee;
        private int? am;
        private int? manager;
        private int? administrator;
        private int? developer;
        private int? status;

        public int ID { get => id; set => id = value; }
        public string FormName { get => formName; set => formName = value; }
        public string MenuName { get => menuName; set => menuName = value; }
        public string DisplayName { get => displayName; set => displayName = value; }
        public int? Employee { get => employee; set => employee = value; }
        public int? AM { get => am; set => am = value; }
        public int? Manager { get => manager; set => manager = value; }
        public int? Administrator { get => administrator; set => administrator = value; }
        public int? Developer { get => developer; set => developer = value; }
        public int? Status { get => status; set => status = value; }
    }
}
