/*
 * Wraps a single int property that reads 0 until assigned.
 */
namespace SelmeLor
{
    public class UpdateFR
    {
        private int update_FR;

        public int Update_FR { get => update_FR; set => update_FR = value; }
    }
}
