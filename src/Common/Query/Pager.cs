/*
 * Describes a result page as a Begin/End pair plus a sort column; the parameterless constructor
 * gives 1 to 20 ordered by ID.
 */
namespace ObteLix.O2O.Common.Query
{
    public class Pager
    {
        private int begin;
        private int end;
        private string orderby;
        private bool defaultOrder;

        public int Begin { 
            get { return begin; } 
            set { begin = value; } 
        }

        public int End { 
            get { return end; } 
            set { end = value; } 
        }

        public string OrderBy { 
            get { return orderby; } 
            set { orderby = value; } 
        }

        public bool DefaultOrder { 
            get { return defaultOrder; } 
            set { defaultOrder = value; } 
        }

        public Pager() 
        : this(1, 20, null)
        {
        }

        public Pager(int begin, int end, string orderby)
        {
            this.Begin = begin;
            this.End = end;
            // A null or empty sort falls back to "ID" and sets DefaultOrder, so callers can tell
            // that no order was requested; a supplied order leaves DefaultOrder false.
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = "ID";
                this.DefaultOrder = true;
            }
            this.OrderBy = orderby;
        }
    }
}
