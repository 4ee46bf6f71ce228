using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SelmeLor
{
    /// <summary>
    /// The transfers in progress, shared by every service call: adding and removing take a lock,
    /// and a reader walks a copy, so calls running at the same time never see the list change
    /// under them.
    /// </summary>
    public class BufferList<T> : IEnumerable<T>
    {
        private readonly List<T> Items = new List<T>();

        public void Add(T Item)
        {
            lock (Items) Items.Add(Item);
        }

        public bool Remove(T Item)
        {
            lock (Items) return Items.Remove(Item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (Items) return Items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static implicit operator BufferList<T>(List<T> Items)
        {
            BufferList<T> List = new BufferList<T>();
            foreach (T Item in Items) List.Add(Item);
            return List;
        }
    }

    /// <summary>
    /// Hospital audio upload in progress.
    /// </summary>
    public class ClsUploadBuffer
    {
        public long TaskID { get; set; }
        public int HospitalID { get; set; }
        public DateTime Date { get; set; }
        public long FilePosition { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// FR audio download in progress.
    /// </summary>
    public class ClsFRABuffer
    {
        public long TaskID_FRA { get; set; }
        public string FileName_FRA { get; set; }
        public string FilePath_FRA { get; set; }
        public string Folder_FRA { get; set; }
        public long FilePosition_FRA { get; set; }
        public byte[] Data_FRA { get; set; }
        public bool Status_FRA { get; set; }
    }

    /// <summary>
    /// FR document download in progress.
    /// </summary>
    public class ClsFRDBuffer
    {
        public long TaskID_FRD { get; set; }
        public string FileName_FRD { get; set; }
        public string FilePath_FRD { get; set; }
        public string Folder_FRD { get; set; }
        public long FilePosition_FRD { get; set; }
        public byte[] Data_FRD { get; set; }
        public bool Status_FRD { get; set; }
    }

    /// <summary>
    /// FR document upload in progress.
    /// </summary>
    public class ClsFRDDBuffer
    {
        public int UserID { get; set; }
        public long TaskID { get; set; }
        public string FileName { get; set; }
        public long FilePosition { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// Home transcription document upload in progress.
    /// </summary>
    public class ClsHTBuffer
    {
        public int TaskID { get; set; }
        public int UserID { get; set; }
        public long Position { get; set; }
        public byte[] Buffer { get; set; }
    }

    /// <summary>
    /// Vendor document upload in progress.
    /// </summary>
    public class ClsVDBuffer
    {
        public int TaskID { get; set; }
        public int UserID { get; set; }
        public long Position { get; set; }
        public byte[] Buffer { get; set; }
    }

    /// <summary>
    /// Template upload in progress, one per user.
    /// </summary>
    public class ClsTemplateBuffer
    {
        public int UserID { get; set; }
        public long Position { get; set; }
        public byte[] Buffer { get; set; }
    }

    /// <summary>
    /// Home transcription document download in progress.
    /// </summary>
    public class ClsHTDocDownloadBuffer
    {
        public long TaskID { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Folder { get; set; }
        public long FilePosition { get; set; }
        public byte[] Data { get; set; }
        public bool Status { get; set; }
    }

    /// <summary>
    /// Vendor document download in progress.
    /// </summary>
    public class ClsVDDocDownloadBuffer
    {
        public long TaskID { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Folder { get; set; }
        public long FilePosition { get; set; }
        public byte[] Data { get; set; }
        public bool Status { get; set; }
    }

    /// <summary>
    /// Theme image transfer in progress.
    /// </summary>
    public class ClsHTThemeImage
    {
        public int UserID { get; set; }
        public string FileName { get; set; }
        public long FilePosition { get; set; }
        public byte[] Data { get; set; }
        public bool Status { get; set; }
    }

    /// <summary>
    /// Template download in progress.
    /// </summary>
    public class ClsTemplateDownloadBuffer
    {
        public int UserID { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public long FilePosition { get; set; }
        public byte[] Data { get; set; }
        public bool Status { get; set; }
    }
}
