// Stand-in for the COSystemLib file store: allocates file ids from the System_File table.
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    public class SystemFile
    {
        /// <summary>
        /// A new file id, like an identity.
        /// </summary>
        public long getFileId()
        {
            var dt = new DataTable();
            DataSource.Query("INSERT INTO System_File(CreateTime) VALUES (GETDATE()) SELECT @@IDENTITY", null, dt);
            return dt.Rows[0][0].CNullToInt64();
        }
    }
}
