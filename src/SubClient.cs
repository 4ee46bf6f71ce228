/*
 * Stores one record of four values as get/set properties; ID reads 0 until set, while Client_ID
 * and Status may be null and Subclient1 may hold any string.
 */
namespace SelmeLor
{
    // Sub Clients Table
    public class SubClient
    {
        private int id;
        private int? clientId;
        private string subclient1;
        private int? status;

        public int ID { get => id; set => id = value; }
        public int? Client_ID { get => clientId; set => clientId = value; }
        public string Subclient1 { get => subclient1; set => subclient1 = value; }
        public int? Status { get => status; set => status = value; }
    }
}
