
/*
 * Stores an owner ID together with a title, contact info and body text as settable properties.
 * Nothing trims, limits or validates the strings.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 投诉建议
    /// </summary>
    public class QueryCode8038
    {
        private int ownerID;
        private string title;
        private string contactInfo;
        /// <summary>
        /// Unset strings in this class stay null, so readers must allow for that.
        /// </summary>
        private string content;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        public string ContactInfo
        {
            get { return contactInfo; }
            set { contactInfo = value; }
        }
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
    }
}
