/*
 * Holds upload data: a long file ID, a file path string and two byte values, UploadFile and
 * BusinessFlag, all stored without checks.
 */
namespace ObteLix.O2O.Common
{
    public class UploadResult
    {
        long fileID;

        public long FileID
        {
            get { return fileID; }
            set { fileID = value; }
        }

        /// <summary>
        /// UploadFile is a byte, not file content; it holds only a number from 0 to 255.
        /// </summary>
        byte uploadFile;

        public byte UploadFile
        {
            get { return uploadFile; }
            set { uploadFile = value; }
        }

        byte businessFlag;

        public byte BusinessFlag
        {
            get { return businessFlag; }
            set { businessFlag = value; }
        }

        string filePath;

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
    }
}
