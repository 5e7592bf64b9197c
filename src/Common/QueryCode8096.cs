/*
 * Has the same six fields with the same types as CommunityTopicEntitiy: owner, precinct and type
 * IDs, title, content and a long Pic.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8096
    {
        long ownerID;

        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        long precinctID;

        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        long typeID;

        public long TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }

        string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// Pic is a long, so it holds a number only, not a path or other text; unset it stays 0.
        /// </summary>
        long pic;

        public long Pic
        {
            get { return pic; }
            set { pic = value; }
        }
    }
}
