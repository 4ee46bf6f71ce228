/*
 * Carries one user record as a data contract: an id, a row number, a name, password text, a role,
 * a target count and status text. Each property stores and returns its field unchanged.
 */
using System.Runtime.Serialization;

namespace SelmeLor
{
    [DataContract]
    public class VendorUsers
    {
        int _ID;
        /// <summary>
        /// Slno is kept apart from ID, and nothing here links the two.
        /// </summary>
        int _Slno;
        string _Name;
        string _Password;
        string _Role;
        int _Target;
        /// <summary>
        /// Status is a string here, unlike the int Status fields on the other contracts, so callers
        /// must compare it as text.
        /// </summary>
        string _Status;

        [DataMember]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [DataMember]
        public int Slno
        {
            get { return _Slno; }
            set { _Slno = value; }
        }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        [DataMember]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        [DataMember]
        public string Role
        {
            get { return _Role; }
            set { _Role = value; }
        }

        [DataMember]
        public int Target
        {
            get { return _Target; }
            set { _Target = value; }
        }

        [DataMember]
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
