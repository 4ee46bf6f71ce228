/*
 * Carries one set of Grave, Major and Minor error counts, an Accuracy figure, free-text comments
 * and a status code as a data contract; every property stores and returns its field unchanged,
 * with no validation and no link between the values.
 */
using System.Runtime.Serialization;

namespace SelmeLor
{
    [DataContract]
    public class Acc
    {
        int _Grave;
        int _Major;
        int _Minor;
        /// <summary>
        /// Accuracy is stored as given; nothing here works it out from Grave, Major or Minor, so
        /// callers must keep the counts and the figure consistent themselves.
        /// </summary>
        decimal _Accuracy;
        string _Comments;
        int _FinishedStatus;

        [DataMember]
        public int Grave
        {
            get { return _Grave; }
            set { _Grave = value; }
        }

        [DataMember]
        public int Major
        {
            get { return _Major; }
            set { _Major = value; }
        }

        [DataMember]
        public int Minor
        {
            get { return _Minor; }
            set { _Minor = value; }
        }

        [DataMember]
        public decimal Accuracy
        {
            get { return _Accuracy; }
            set { _Accuracy = value; }
        }

        [DataMember]
        public string Comments
        {
            get { return _Comments; }
            set { _Comments = value; }
        }

        [DataMember]
        public int FinishedStatus
        {
            get { return _FinishedStatus; }
            set { _FinishedStatus = value; }
        }
    }
}
