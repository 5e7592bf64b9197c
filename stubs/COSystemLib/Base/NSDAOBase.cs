// Stand-in for the COSystemLib framework: only the members that ObteLix.O2O calls.
using System.Data;

namespace COSystemLib.Base
{
    /// <summary>
    /// Base of the DAOs: the generic operations on the table named by TableName.
    /// </summary>
    public class NSDAOBase
    {
        public string TableName { get; set; }

        /// <summary>
        /// Deletes the row of TableName with this ID.
        /// </summary>
        public ReturnCode Delete(long id, long userId)
        {
            var pars = new ParameterList();
            pars.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.Execute("DELETE FROM " + TableName + " WHERE ID = @ID", pars);
        }

        /// <summary>
        /// The rows of TableName matching the condition (" AND …").
        /// </summary>
        public NSList<T> QueryByCondition<T>(string condition) where T : NSEntityBase, new()
        {
            var dt = new DataTable();
            DataSource.Query("SELECT * FROM " + TableName + " WHERE 1=1 " + condition, null, dt);
            return new NSList<T>(dt);
        }
    }
}
