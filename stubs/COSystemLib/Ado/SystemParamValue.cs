// Stand-in for the COSystemLib parameter store: reads System_ParamValue.
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    public class SystemParamValue
    {
        public string getParamValue(string paramTypeId, string paramValueId)
        {
            var pars = new ParameterList();
            pars.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId);
            pars.addParameter("@ParamValueID", SqlDbType.VarChar, 50, paramValueId);
            var dt = new DataTable();
            DataSource.Query("SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID = @ParamTypeID AND ParamValueID = @ParamValueID", pars, dt);
            return dt.Rows.Count == 0 ? "" : dt.Rows[0][0].CNullToStr();
        }
    }
}
