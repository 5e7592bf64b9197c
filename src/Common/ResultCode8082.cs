/*
 * Models a recursive category tree in which each node holds an int CategoryID, a name, a picture
 * URL and a list of child nodes of the same type.
 */
using System.Collections.Generic;

namespace ObteLix.O2O.Common
{
    public class ResultCode8082
    {
        /// <summary>
        /// SubCategory is null on a new node, so code that walks the tree must treat both null and
        /// an empty list as a leaf. The setter keeps the caller's list reference rather than a
        /// copy.
        /// </summary>
        private List<ResultCode8082> _subCategory;
        private int _categoryID;
        private string _name;
        private string _picUrl;

        public List<ResultCode8082> SubCategory
        {
            get
            {
                return this._subCategory;
            }
            set
            {
                this._subCategory = value;
            }
        }

        public int CategoryID
        {
            get
            {
                return this._categoryID;
            }
            set
            {
                this._categoryID = value;
            }
        }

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
    }
}
