/*
 * Carries the data of a community topic: owner, precinct and type IDs as longs, a title, body
 * content and a Pic value. Every property reads and writes its field directly, so unset numbers
 * read as 0 and unset strings as null.
 */
namespace ObteLix.O2O.Common
{
    public class CommunityTopicEntitiy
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
        /// Pic is a long, not text, so it holds only a number and stays 0 when unset.
        /// </summary>
        long pic;

        public long Pic
        {
            get { return pic; }
            set { pic = value; }
        }
    }
}
