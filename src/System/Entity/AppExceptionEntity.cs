/*
 * Carries one app exception report; AppExceptionDao.Add inserts its five properties into the
 * same-named columns of O2O_System_AppExceptionLog.
 */
using System;

namespace ObteLix.O2O.System.Entity
{
    public class AppExceptionEntity
    {
        /// <summary>
        /// Bound as a 4-byte Int parameter on insert.
        /// </summary>
        private int type;
        /// <summary>
        /// Type
        /// </summary>
        public int Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// Bound as NVarChar of up to 100 characters when AppExceptionDao.Add inserts the entry.
        /// </summary>
        private string name;
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private string ownerID;
        /// <summary>
        /// OwnerID
        /// </summary>
        public string OwnerID
        {
            get { return this.ownerID; }
            set { this.ownerID = value; }
        }

        private string message;
        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }

        /// <summary>
        /// Bound as NVarChar of up to 50 characters on insert.
        /// </summary>
        private string userAgent;
        /// <summary>
        /// UserAgent
        /// </summary>
        public string UserAgent
        {
            get { return this.userAgent; }
            set { this.userAgent = value; }
        }

    }
}
