/*
 * Holds one permission row for a user and display name, with access, save, edit and delete values
 * kept as separate nullable ints behind plain get-set properties.
 */
namespace SelmeLor
{
    public class UserPermission
    {
        int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        int? _UserID;

        public int? UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        string _DisplayName;

        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }
        /// <summary>
        /// Nothing ties Access to the save, edit and delete values, so each can be set on its own.
        /// Each accepts any int, or null to leave it unset.
        /// </summary>
        int? _Access;

        public int? Access
        {
            get { return _Access; }
            set { _Access = value; }
        }
        int? _SavePermission;

        public int? SavePermission
        {
            get { return _SavePermission; }
            set { _SavePermission = value; }
        }
        int? _EditPermission;

        public int? EditPermission
        {
            get { return _EditPermission; }
            set { _EditPermission = value; }
        }
        int? _DeletePermission;

        public int? DeletePermission
        {
            get { return _DeletePermission; }
            set { _DeletePermission = value; }
        }
        int? _Status;

        public int? Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

    }
}
