/*
 * Stores one node of a flat parent/child hierarchy: its ID with a ParentID reference, a name, a
 * picture URL, an ordering value and a level. Nothing checks that ParentID names an existing ID,
 * that Level matches the depth implied by ParentID, or that a node is not its own parent.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8058
    {
        private int _id;
        /// <summary>
        /// ParentID defaults to 0 when never set, so an unset value cannot be told apart from an
        /// explicit 0.
        /// </summary>
        private int _parentID;
        private string _typeName;
        private string _picUrl;
        private int _orderID;
        private int _level;

        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        public int ParentID
        {
            get
            {
                return this._parentID;
            }
            set
            {
                this._parentID = value;
            }
        }
        public string TypeName
        {
            get
            {
                return this._typeName;
            }
            set
            {
                this._typeName = value;
            }
        }

        public string PicUrl
        {
            get
            {
                return this._picUrl;
            }
            set
            {
                this._picUrl = value;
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

        public int Level
        {
            get
            {
                return this._level;
            }
            set
            {
                this._level = value;
            }
        }
    }
}
