/*
 * Declares plain data contracts that carry hospital count rows, report rows, search criteria,
 * invoice and allotment lines, file lists and summary totals across a DataContractSerializer
 * boundary. Each class holds only private backing fields exposed through public get/set properties
 * marked [DataMember], so the properties, not the fields, define what goes on the wire. No type
 * validates or computes anything: values pass in and out unchanged, and the types share no state
 * and need no call order. Because no member sets Name or Order, each element takes its property
 * name, and members are written in alphabetical order rather than declaration order.
 */
using System;
using System.Runtime.Serialization;

namespace SelmeLor
{
    /// <summary>
    /// This is the wire contract for one hospital or department count row. The contract name comes
    /// from the class name and the namespace from SelmeLor, so renaming either breaks clients
    /// generated against the current contract.
    /// </summary>
    [DataContract]
    public class OverviewSumHospital
    {

        /// <summary>
        /// The backing fields carry no [DataMember], so the serializer skips them; only the
        /// property below is written, under the element name HospitalID.
        /// </summary>
        int _HospitalID;
        /// <summary>
        /// Without IsRequired, a message may omit this element; deserialization then leaves the
        /// default, 0 for an int, because the serializer does not run constructors or field
        /// initializers.
        /// </summary>
        [DataMember]
        public int HospitalID
        {
            // Each getter and setter only reads or writes its backing field, with no validation or
            // change notification, so the serializer's writes go straight through.
            get { return _HospitalID; }
            set { _HospitalID = value; }
        }
        string _Hospital;
        [DataMember]
        public string Hospital
        {
            get { return _Hospital; }
            set { _Hospital = value; }
        }
        /// <summary>
        /// HospitalID is an int but DepartmentID is a string, so a department key travels as text
        /// and no numeric parsing happens here.
        /// </summary>
        string _DepartmentID;
        [DataMember]
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        string _Department;
        [DataMember]
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }

        /// <summary>
        /// Count accepts any int, including negatives; an omitted element reads as 0, the same as
        /// an explicit zero.
        /// </summary>
        int _Count;
        [DataMember]
        public int Count
        {
            get { return _Count; }
            set { _Count = value; }
        }
        /// <summary>
        /// Type is a bare int with no enum or range check, so any value passes through unchanged,
        /// and it is 0 when absent.
        /// </summary>
        int _Type;
        [DataMember]
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
       
    }

    /// <summary>
    /// Report row keyed by a long TaskID, with an int SLNO; Date and DOB are carried as strings, so
    /// this type neither parses nor formats them.
    /// </summary>
    [DataContract]
    public class FRManagerReport
    {

        int _SLNO;
        [DataMember]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
        }
        long _TaskID;
        [DataMember]
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }
        string _Hospital;
        [DataMember]
        public string Hospital
        {
            get { return _Hospital; }
            set { _Hospital = value; }
        }
        string _Date;
        [DataMember]
        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }
        string _FileName;
        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        /// <summary>
        /// Duration is an int here, while FRDepartmentReport and FRMInvoice declare it as a string,
        /// so a client reading several of these contracts must handle the two element types
        /// separately.
        /// </summary>
        int _Duration;
        [DataMember]
        public int Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }
        string _Dictator;
        [DataMember]
        public string Dictator
        {
            get { return _Dictator; }
            set { _Dictator = value; }
        }
        string _PatientName;
        [DataMember]
        public string PatientName
        {
            get { return _PatientName; }
            set { _PatientName = value; }
        }
        string _MRN;
        [DataMember]
        public string MRN
        {
            get { return _MRN; }
            set { _MRN = value; }
        }
        string _DOB;
        [DataMember]
        public string DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }
        /// <summary>
        /// LC is a long here and in FRDepartmentReport but a decimal in FRMInvoice, so members with
        /// the same name do not share a wire type.
        /// </summary>
        long _LC;
        [DataMember]
        public long LC
        {
            get { return _LC; }
            set { _LC = value; }
        }
        /// <summary>
        /// WorkStatus is free text; no set of allowed values is enforced here.
        /// </summary>
        string _WorkStatus;
        [DataMember]
        public string WorkStatus
        {
            get { return _WorkStatus; }
            set { _WorkStatus = value; }
        }
}

    /// <summary>
    /// Search criteria sent as one object in which every member is optional. An unset string
    /// arrives as null and an unset DateTime as DateTime.MinValue, and the receiver cannot tell
    /// either apart from an explicit value of the same.
    /// </summary>
    [DataContract]
    public class FRManagerSearch
    {
        string _MRN;
        [DataMember]
        public string MRN
        {
            get { return _MRN; }
            set { _MRN = value; }
        }
        string _PatientName;
        [DataMember]
        public string PatientName
        {
            get { return _PatientName; }
            set { _PatientName = value; }
        }
        string _DOB;
        [DataMember]
        public string DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }
        string _SystemFileName;
        [DataMember]
        public string SystemFileName
        {
            get { return _SystemFileName; }
            set { _SystemFileName = value; }
        }
        /// <summary>
        /// The property name, including its capital A, is also the element name, so any rename
        /// changes the wire contract.
        /// </summary>
        string _OriginalFileNAme;
        [DataMember]
        public string OriginalFileNAme
        {
            get { return _OriginalFileNAme; }
            set { _OriginalFileNAme = value; }
        }
        /// <summary>
        /// DateFrom and DateTo are DateTime, unlike the string DateBOne and DateBTwo below. The
        /// serializer writes DateTime as xs:dateTime and carries its Kind, so a Utc value and a
        /// Local value with the same clock time serialize differently.
        /// </summary>
        DateTime _DateFrom;
        [DataMember]
        public DateTime DateFrom
        {
            get { return _DateFrom; }
            set { _DateFrom = value; }
        }
        DateTime _DateTo;
        [DataMember]
        public DateTime DateTo
        {
            get { return _DateTo; }
            set { _DateTo = value; }
        }
        string _SearchKeyWord;
        [DataMember]
        public string SearchKeyWord
        {
            get { return _SearchKeyWord; }
            set { _SearchKeyWord = value; }
        }
        string _Dictator;
        [DataMember]
        public string Dictator
        {
            get { return _Dictator; }
            set { _Dictator = value; }
        }
        /// <summary>
        /// DateBOne and DateBTwo are plain strings, so no date format or ordering between them is
        /// checked here.
        /// </summary>
        string _DateBOne;
        [DataMember]
        public string DateBOne
        {
            get { return _DateBOne; }
            set { _DateBOne = value; }
        }
        string _DateBTwo;
        [DataMember]
        public string DateBTwo
        {
            get { return _DateBTwo; }
            set { _DateBTwo = value; }
        }
        /// <summary>
        /// IntDurOne and IntDurTwo read as 0 when omitted, and nothing here requires IntDurOne to
        /// be at most IntDurTwo.
        /// </summary>
        int _IntDurOne;
        [DataMember]
        public int IntDurOne
        {
            get { return _IntDurOne; }
            set { _IntDurOne = value; }
        }
        int _IntDurTwo;
        [DataMember]
        public int IntDurTwo
        {
            get { return _IntDurTwo; }
            set { _IntDurTwo = value; }
        }
    }

    /// <summary>
    /// Same members as FRManagerReport plus Department, except that Duration is a string. Because
    /// the contract name follows the class name, the two are distinct contracts, and a message for
    /// one will not deserialize as the other.
    /// </summary>
    [DataContract]
    public class FRDepartmentReport
    {

        int _SLNO;
        [DataMember]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
        }
        long _TaskID;
        [DataMember]
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }
        string _Hospital;
        [DataMember]
        public string Hospital
        {
            get { return _Hospital; }
            set { _Hospital = value; }
        }
        string _Date;
        [DataMember]
        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }
        string _FileName;
        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        /// <summary>
        /// Duration is text here, so any string, including null, passes through without conversion
        /// to a number.
        /// </summary>
        string _Duration;
        [DataMember]
        public string Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }
        
        /// <summary>
        /// Department is text only; this row carries no department ID to match against
        /// OverviewSumHospital.DepartmentID.
        /// </summary>
        string _Department;
        [DataMember]
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }
        string _Dictator;
        [DataMember]
        public string Dictator
        {
            get { return _Dictator; }
            set { _Dictator = value; }
        }
        string _PatientName;
        [DataMember]
        public string PatientName
        {
            get { return _PatientName; }
            set { _PatientName = value; }
        }
        string _MRN;
        [DataMember]
        public string MRN
        {
            get { return _MRN; }
            set { _MRN = value; }
        }
        string _DOB;
        [DataMember]
        public string DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }
        long _LC;
        [DataMember]
        public long LC
        {
            get { return _LC; }
            set { _LC = value; }
        }
        string _WorkStatus;
        [DataMember]
        public string WorkStatus
        {
            get { return _WorkStatus; }
            set { _WorkStatus = value; }
        }

    }

    /// <summary>
    /// Invoice line that holds Duration twice, as the string Duration and the int Duration_int.
    /// Nothing here keeps the two in step; each is set independently.
    /// </summary>
    [DataContract]
    public class FRMInvoice
    {
        /// <summary>
        /// String is the same type as string, so Date is ordinary text like the other Date members.
        /// </summary>
        String _Date;
        [DataMember]
        public String Date
        {
            get { return _Date; }
            set { _Date = value; }
        }
        int _SLNO;
        [DataMember]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
        }

        string _FileName;
        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        string _Duration;
        [DataMember]
        public string Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }
        int _Duration_int;
        [DataMember]
        public int Duration_int
        {
            get { return _Duration_int; }
            set { _Duration_int = value; }
        }

        /// <summary>
        /// LC is a decimal here, so fractional values survive serialization without the binary
        /// rounding a double would bring.
        /// </summary>
        decimal _LC;
        [DataMember]
        public decimal LC
        {
            get { return _LC; }
            set { _LC = value; }
        }
        
    }

    /// <summary>
    /// Allotment row with an int Duration and a long TaskID; the hospital is carried only as
    /// Hospital text, with no numeric ID.
    /// </summary>
    [DataContract]
    public class FRMAllotment
    {
        int _SLNO;
        [DataMember]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
        }
        string _Date;
        [DataMember]
        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }
        string _Hospital;
        [DataMember]
        public string Hospital
        {
            get { return _Hospital; }
            set { _Hospital = value; }
        }
        string _FileName;
        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        int _Duration;
        [DataMember]
        public int Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }
        long _TaskID;
        [DataMember]
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }
    }

    /// <summary>
    /// Status row whose User and Status are free text; no allowed status values or user format are
    /// enforced here.
    /// </summary>
    [DataContract]
    public class FRMFRStatusRpt
    {
        int _SLNO;
        [DataMember]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
        }
        string _Date;
        [DataMember]
        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }
        long _TaskID;
        [DataMember]
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }
        string _FileName;
        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        int _Duration;
        [DataMember]
        public int Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        string _User;
        [DataMember]
        public string User
        {
            get { return _User; }
            set { _User = value; }
        }
        string _Status;
        [DataMember]
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }

   /// <summary>
   /// File list row carrying FRID and TaskID as longs; neither is checked, so an absent one reads
   /// as 0.
   /// </summary>
   [DataContract]
    public class FrFileList
    {
        int _SLNO;
        [DataMember]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
        }
        long _FRID;
        [DataMember]
        public long FRID
        {
            get { return _FRID; }
            set { _FRID = value; }
        }
        long _TaskID;
        [DataMember]
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }
      
        string _PatientName;
        [DataMember]
        public string PatientName
        {
            get { return _PatientName; }
            set { _PatientName = value; }
        }
        string _DOB;
        [DataMember]
        public string DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }
        string _HospitalNo;
        [DataMember]
        public string HospitalNo
        {
            get { return _HospitalNo; }
            set { _HospitalNo = value; }
        }
        string _DictatorInitials;
        [DataMember]
        public string DictatorInitials
        {
            get { return _DictatorInitials; }
            set { _DictatorInitials = value; }
        }
        string _Folder;
        [DataMember]
        public string Folder
        {
            get { return _Folder; }
            set { _Folder = value; }
        }
        string _FileName;
        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        /// <summary>
        /// Priority is an int with no range check; an omitted element reads as 0, indistinguishable
        /// from an explicit 0.
        /// </summary>
        int _Priority;
        [DataMember]
        public int Priority
        {
            get { return _Priority; }
            set { _Priority = value; }
        }

    }

   /// <summary>
   /// Holds every FrFileList member plus HospitalID and ClientNo. The trailing underscore is part
   /// of the contract name, so the two classes are separate contracts, and a message for one will
   /// not deserialize as the other.
   /// </summary>
   [DataContract]
   public class FrFileList_
   {
       int _SLNO;
       [DataMember]
       public int SLNO
       {
           get { return _SLNO; }
           set { _SLNO = value; }
       }
       long _FRID;
       [DataMember]
       public long FRID
       {
           get { return _FRID; }
           set { _FRID = value; }
       }
       long _TaskID;
       [DataMember]
       public long TaskID
       {
           get { return _TaskID; }
           set { _TaskID = value; }
       }
       /// <summary>
       /// HospitalID is an int that sits beside HospitalNo, a string; both are carried, and neither
       /// is derived from the other.
       /// </summary>
       int _HospitalID;
       [DataMember]
       public int HospitalID
       {
           get { return _HospitalID; }
           set { _HospitalID = value; }
       }
       /// <summary>
       /// ClientNo is text, so leading zeros or non-digit characters pass through unchanged.
       /// </summary>
       string _ClientNo;
       [DataMember]
       public string ClientNo
       {
           get { return _ClientNo; }
           set { _ClientNo = value; }
       }
       string _PatientName;
       [DataMember]
       public string PatientName
       {
           get { return _PatientName; }
           set { _PatientName = value; }
       }
       string _DOB;
       [DataMember]
       public string DOB
       {
           get { return _DOB; }
           set { _DOB = value; }
       }
       string _HospitalNo;
       [DataMember]
       public string HospitalNo
       {
           get { return _HospitalNo; }
           set { _HospitalNo = value; }
       }
       string _DictatorInitials;
       [DataMember]
       public string DictatorInitials
       {
           get { return _DictatorInitials; }
           set { _DictatorInitials = value; }
       }
       string _Folder;
       [DataMember]
       public string Folder
       {
           get { return _Folder; }
           set { _Folder = value; }
       }
       string _FileName;
       [DataMember]
       public string FileName
       {
           get { return _FileName; }
           set { _FileName = value; }
       }
       int _Priority;
       [DataMember]
       public int Priority
       {
           get { return _Priority; }
           set { _Priority = value; }
       }

   }


    /// <summary>
    /// Carries a single long, TaskID; an absent element leaves it 0.
    /// </summary>
    [DataContract]
    public class TaskList
    {
        long _TaskID;
        [DataMember]
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }
    }

    /// <summary>
    /// Per-hospital row with Files and Pending counts. Nothing here requires Pending to be at most
    /// Files, and both default to 0 when absent.
    /// </summary>
    [DataContract]
    public class FrStartupReport
    {
        
        int _SLNO;
        [DataMember]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
        }
        string _Hospital;
        [DataMember]
        public string Hospital
        {
            get { return _Hospital; }
            set { _Hospital = value; }
        }
        int _Files;
        [DataMember]
        public int Files
        {
            get { return _Files; }
            set { _Files = value; }
        }
        int _Pending;
        [DataMember]
        public int Pending
        {
            get { return _Pending; }
            set { _Pending = value; }
        }
    }

    /// <summary>
    /// Totals row whose four counts are independent ints, and Finished plus Pending is not checked
    /// against TotalFiles. TotalMinutes is an int, so a total above int.MaxValue (2,147,483,647)
    /// cannot be represented.
    /// </summary>
    [DataContract]
    public class FrSummary
    {
        int _TotalFiles;
        [DataMember]
        public int TotalFiles
        {
            get { return _TotalFiles; }
            set { _TotalFiles = value; }
        }
        int _TotalMinutes;
        [DataMember]
        public int TotalMinutes
        {
            get { return _TotalMinutes; }
            set { _TotalMinutes = value; }
        }
        int _Finished;
        [DataMember]
        public int Finished
        {
            get { return _Finished; }
            set { _Finished = value; }
        }
        int _Pending;
        [DataMember]
        public int Pending
        {
            get { return _Pending; }
            set { _Pending = value; }
        }
    }
}
