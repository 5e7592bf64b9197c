/*
 * Holds a name, a phone, a byte category with a separate name string, and an int order value, each
 * as a property that returns exactly what was last assigned. No setter validates or trims, and
 * nothing links the values, so Category and CategoryName can disagree unless the caller sets both
 * together.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8037
    {
        private string _name;
        private string _phone;
        /// <summary>
        /// As a byte, Category only holds 0 to 255, so a wider code must be cast or range-checked
        /// by the caller before it is assigned.
        /// </summary>
        private byte _category;
        private string _categoryName;
        private int _orderID;

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public string Phone
        {
            get
            {
                return this._phone;
            }
            set
            {
                this._phone = value;
            }
        }

        public byte Category
        {
            get
            {
                return this._category;
            }
            set
            {
                this._category = value;
            }
        }

        public string CategoryName
        {
            get
            {
                return this._categoryName;
            }
            set
            {
                this._categoryName = value;
            }
        }

        public int OrderID
        {
            get
            {
                return this._orderID;
            }
            set
            {
                this._orderID = value;
            }
        }
    }
}
