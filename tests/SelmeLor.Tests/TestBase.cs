using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using SelmeLor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelmeLor.Tests
{
    /// <summary>
    /// Each test starts on a fresh database made from Schema.sql and empty folders, and calls the
    /// service as the host does.
    /// </summary>
    public abstract class TestBase
    {
        protected const string Root = "/tmp/selmelor-tests/";
        protected readonly WELDETECOutsourcingService Service = new WELDETECOutsourcingService();
        private static readonly string ConnectionString = ConfigurationManager.ConnectionStrings["TyperDataDBContext"].ConnectionString;
        private static readonly string[] Folders = ConfigurationManager.AppSettings.AllKeys.Select(k => ConfigurationManager.AppSettings[k]).ToArray();

        static TestBase()
        {
            // Under Mono, EF's first model load brings in System.Web, after which ConfigurationManager
            // answers from the machine config only (no appSettings): read the service's settings first.
            RuntimeHelpers.RunClassConstructor(typeof(ClsConstClass).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ClsConstClassHT).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(WELDETEC.DB.TyperDataDBContext).TypeHandle);
        }

        protected TestBase()
        {
            SQLiteConnection.ClearAllPools();
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            foreach (string folder in Folders)
                Directory.CreateDirectory(folder);
            Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")));
        }

        /// <summary>
        /// Runs SQL on the test database, as another program sharing it would.
        /// </summary>
        protected static void Sql(string Text)
        {
            using (SQLiteConnection con = new SQLiteConnection(ConnectionString))
            {
                con.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(Text, con))
                    cmd.ExecuteNonQuery();
            }
        }

        protected static T Add<T>(T row) where T : class
        {
            using (WELDETECEntities db = new WELDETECEntities())
            {
                db.Set<T>().Add(row);
                db.SaveChanges();
            }
            return row;
        }

        /// <summary>
        /// A playable WAV of the given length: PCM, 8 kHz, mono, 8 bit.
        /// </summary>
        protected static byte[] Wav(int seconds)
        {
            int n = 8000 * seconds;
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write("RIFF".ToCharArray()); w.Write(36 + n); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
            w.Write("data".ToCharArray()); w.Write(n); w.Write(Enumerable.Repeat((byte)128, n).ToArray());
            return ms.ToArray();
        }

        protected static byte[] Bytes(int n)
        {
            byte[] b = new byte[n];
            new Random(n).NextBytes(b);
            return b;
        }

        /// <summary>
        /// Calls a chunked download from position 0 until it flags the end (at most 10 calls).
        /// </summary>
        protected static byte[] Pull(Func<long, Tuple<byte[], bool>> next)
        {
            List<byte> all = new List<byte>();
            for (int i = 0; i < 10; i++)
            {
                Tuple<byte[], bool> chunk = next(all.Count);
                all.AddRange(chunk.Item1);
                if (chunk.Item2) return all.ToArray();
            }
            throw new InvalidOperationException("no end of file");
        }

        protected static byte[] Pull(Func<long, DownloadChunk> next)
        {
            return Pull(p => { DownloadChunk c = next(p); return Tuple.Create(c.Data, c.EndOfFile); });
        }

        protected static string Md5(byte[] data)
        {
            using (MD5 md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }

        protected static WELDETECEntities Db()
        {
            return new WELDETECEntities();
        }
    }
}
