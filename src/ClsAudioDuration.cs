namespace SelmeLor
{
    public class ClsAudioDuration
    {
        /// <summary>
        /// Length in whole seconds of path_\Folder\Audio\FileName, or 0 when it cannot be read.
        /// </summary>
        public int Get_Duration(string Folder, string FileName)
        {
            try
            {
                using (TagLib.File file = TagLib.File.Create(ClsConstClass.path_ + Folder + "\\Audio\\" + FileName))
                {
                    return (int)file.Properties.Duration.TotalSeconds;
                }
            }
            catch
            {
                return 0;
            }
        }
    }
}
