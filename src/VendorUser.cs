/*
 * Holds one vendor's user, linked to the vendor through the nullable VendorID. Its name, password,
 * role, target, direct-upload and status values sit behind plain get-set properties.
 */
namespace SelmeLor
{
    public class VendorUser
    {
        int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// VendorID is nullable, so an instance can exist with no vendor set, and nothing here
        /// checks that it matches a Vendor record.
        /// </summary>
        int? _VendorID;

        public int? VendorID
        {
            get { return _VendorID; }
            set { _VendorID = value; }
        }
        string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        string _Password;

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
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
        int? _Status;

        public int? Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
