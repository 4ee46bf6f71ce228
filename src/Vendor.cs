/*
 * Holds one vendor's details: name, four address lines, two contacts, login name, password and
 * status, all as get-set properties over private fields. No setter checks or transforms its value.
 */
namespace SelmeLor
{
    public class Vendor
    {
        /// <summary>
        /// VendorID is the only non-nullable member, so it reads 0 until set, while Status is a
        /// nullable int and reads null instead.
        /// </summary>
        int _VendorID;

        public int VendorID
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
        /// <summary>
        /// Address1 through Address4 are independent strings with no order or format enforced, so
        /// any of them may be null or empty.
        /// </summary>
        string _Address1;

        public string Address1
        {
            get { return _Address1; }
            set { _Address1 = value; }
        }
        string _Address2;

        public string Address2
        {
            get { return _Address2; }
            set { _Address2 = value; }
        }
        string _Address3;

        public string Address3
        {
            get { return _Address3; }
            set { _Address3 = value; }
        }
        string _Address4;

        public string Address4
        {
            get { return _Address4; }
            set { _Address4 = value; }
        }
        string _Contact1;

        public string Contact1
        {
            get { return _Contact1; }
            set { _Contact1 = value; }
        }
        string _Contact2;

        public string Contact2
        {
            get { return _Contact2; }
            set { _Contact2 = value; }
        }
        string _UserName;

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        string _Password;

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
        int? _Status;

        public int? Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
