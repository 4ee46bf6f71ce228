/*
 * Carries one user record as get-set properties over private fields, with no validation or logic
 * in any accessor. Every member except ID and the two strings is a nullable int, so each can be
 * left unset rather than defaulting to zero.
 */
namespace SelmeLor
{
    public class User
    {
        /// <summary>
        /// ID is not nullable, so an instance built without setting it reports 0 rather than null.
        /// </summary>
        int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// The setter stores the string exactly as assigned, so the getter returns the same value.
        /// </summary>
        string _Password;

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
        /// <summary>
        /// Role, Target and the members after them accept any int, including negatives, as nothing
        /// here limits their range.
        /// </summary>
        int? _Role;

        public int? Role
        {
            get { return _Role; }
            set { _Role = value; }
        }
        int? _Target;

        public int? Target
        {
            get { return _Target; }
            set { _Target = value; }
        }
        int? _DirectUpload;

        public int? DirectUpload
        {
            get { return _DirectUpload; }
            set { _DirectUpload = value; }
        }
        int? _HomeTrans;

        public int? HomeTrans
        {
            get { return _HomeTrans; }
            set { _HomeTrans = value; }
        }
        int? _VendorID;

        public int? VendorID
        {
            get { return _VendorID; }
            set { _VendorID = value; }
        }
        int? _Outsourced;

        public int? Outsourced
        {
            get { return _Outsourced; }
            set { _Outsourced = value; }
        }
        int? _HTMinutes;

        public int? HTMinutes
        {
            get { return _HTMinutes; }
            set { _HTMinutes = value; }
        }
        int? _Theme;

        public int? Theme
        {
            get { return _Theme; }
            set { _Theme = value; }
        }
        int? _Status;

        public int? Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
