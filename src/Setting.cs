/*
 * Groups configuration values: file paths as strings, and mode and count values as ints, all
 * exposed as get/set properties over private fields. The properties only store and return values,
 * so no path is checked for existence and no mode is limited to a range.
 */
namespace SelmeLor
{
    // Setting table
    public class Setting
    {
        private int id;
        private string inputFilePath;
        private string outputFilePath;
        private string templatePath;
        private string processedPath;
        private string mlsPath;
        private string qaPath;
        private string qcPath;
        private string qc2Path;
        private string savedPath;
        private string localTempPath;
        private int? startFileMode;
        /// <summary>
        /// Unlike the other mode fields, fdModeMls is a plain int, so an unset FDModeMLS reads 0
        /// rather than null and callers cannot tell the two cases apart.
        /// </summary>
        private int fdModeMls;
        private int? fdModeQa;
        private int? fdModeQc;
        private int? fdModeQc2;
        /// <summary>
        /// These are int? here, whereas OutSourced keeps MLSLC, QALC and QCLC as decimal?, so
        /// assigning from there needs an explicit cast that truncates fractions.
        /// </summary>
        private int? mlslc;
        private int? qalc;
        private int? qclc;
        private int? qc2lc;
        private int? priorityMode;
        /// <summary>
        /// htAllocationMode backs the property named HTAllottmentMode; the two names differ, and
        /// renaming one does not rename the other.
        /// </summary>
        private int? htAllocationMode;
        private int? htExtraWorkMin;
        /// <summary>
        /// ID, like FDModeMLS, is a plain int and reads 0 until assigned; every other non-string
        /// member starts as null.
        /// </summary>
        public int ID { get => id; set => id = value; }
        // Fileserver configurations
        public string InputFilePath { get => inputFilePath; set => inputFilePath = value; }
        public string OutputFilePath { get => outputFilePath; set => outputFilePath = value; }
        public string TemplatePath { get => templatePath; set => templatePath = value; }
        public string ProcessedPath { get => processedPath; set => processedPath = value; }
        public string MLSPath { get => mlsPath; set => mlsPath = value; }
        public string QAPath { get => qaPath; set => qaPath = value; }
        public string QCPath { get => qcPath; set => qcPath = value; }
        public string QC2Path { get => qc2Path; set => qc2Path = value; }
        public string SavedPath { get => savedPath; set => savedPath = value; }
        // Client Related Configurations:
        // Start File Mode
        public int? StartFileMode { get => startFileMode; set => startFileMode = value; }
        // Folder Destination Mode
        public int FDModeMLS { get => fdModeMls; set => fdModeMls = value; }
        public int? FDModeQA { get => fdModeQa; set => fdModeQa = value; }
        public int? FDModeQC { get => fdModeQc; set => fdModeQc = value; }
        public int? FDModeQC2 { get => fdModeQc2; set => fdModeQc2 = value; }
        // Local Path for Clients
        public string LocalTempPath { get => localTempPath; set => localTempPath = value; }
        // Line Count after processing
        public int? MLSLC { get => mlslc; set => mlslc = value; }
        public int? QALC { get => qalc; set => qalc = value; }
        public int? QCLC { get => qclc; set => qclc = value; }
        public int? QC2LC { get => qc2lc; set => qc2lc = value; }
        // My Departement Mode: Priority
        public int? PriorityMode { get => priorityMode; set => priorityMode = value; }
        // Hospital Allocation Mode
        public int? HTAllottmentMode { get => htAllocationMode; set => htAllocationMode = value; }
        public int? HTExtraWorkMin { get => htExtraWorkMin; set => htExtraWorkMin = value; }
    }
}
