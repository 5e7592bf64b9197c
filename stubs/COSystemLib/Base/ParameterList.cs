// Stand-in for the COSystemLib framework: only the members that ObteLix.O2O calls.
using System.Collections.Generic;
using System.Data;

namespace COSystemLib.Base
{
    /// <summary>
    /// One named, typed parameter of a query or stored procedure.
    /// </summary>
    public class Parameter
    {
        public string Name { get; set; }

        public SqlDbType Type { get; set; }

        public int Size { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// The parameters handed to DataSource, in the order they were added.
    /// </summary>
    public class ParameterList : List<Parameter>
    {
        public void addParameter(string name, SqlDbType type, int size, object value)
        {
            Add(new Parameter { Name = name, Type = type, Size = size, Value = value });
        }
    }
}
