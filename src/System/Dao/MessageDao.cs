/*
 * Queues push messages by inserting one System_MobileMsgPush row for every push-enabled device
 * token of each owner in the chosen scope. The scope is a single service ID, a list of owner IDs
 * or a list of precinct IDs, checked in that order.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.System.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ObteLix.O2O.System.Dao
{
    public class MessageDao
    {
        public ReturnCode SendMessage(MessageEntity msg)
        {
            string querySql = @"
INSERT INTO dbo.System_MobileMsgPush (PushKind,UserID,Ticker,Title,Text,PushClientID)
SELECT @PushKind,1,@Title,@Title,@Content,PushClientID 
FROM System_MobileTokenKey a JOIN O2O_Customer_Owner b ON a.UserIDMac = '1_' + b.MobilePhone
WHERE IsReceivePush = 1
";
            // A service ID takes precedence, and the owner and precinct lists are then ignored.
            if (!string.IsNullOrEmpty(msg.WyServiceID))
            {
                querySql += @" AND b.ID IN(
	                        SELECT OwnerID FROM dbo.O2O_Service_Services WHERE WyServiceID = @WyServiceID
                        )";
            }
            else
            {
                // Owner IDs win over precinct IDs when both are set.
                if (!string.IsNullOrEmpty(msg.OwnerIDs))
                {
                    querySql += " AND b.ID IN (" + ToIdList(msg.OwnerIDs) + ")";
                }
                else if (!string.IsNullOrEmpty(msg.PrecinctIDs))
                {
                    querySql += " AND b.PrecinctID IN (" + ToIdList(msg.PrecinctIDs) + ")";
                }
            }

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PushKind", SqlDbType.Int, 1, msg.PushKind);
            paramList.addParameter("@Title", SqlDbType.NVarChar, 20, msg.Title);
            // GetContent supplies either the plain content or a JSON page link, depending on
            // PushKind.
            paramList.addParameter("@Content", SqlDbType.NVarChar, 500, msg.GetContent());
            if (!string.IsNullOrEmpty(msg.WyServiceID))
            {
                paramList.addParameter("@WyServiceID", SqlDbType.VarChar, 0, msg.WyServiceID);
            }

            return DataSource.Execute(querySql, paramList);
        }

        /// <summary>
        /// Keeps only the comma-separated parts that parse as long, e.g. "3, x,5" becomes "3,5"; if
        /// none parse it returns NULL, so IN (NULL) matches no row.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    list.Add(id.ToString());
                }
            }
            return list.Count > 0 ? string.Join(",", list) : "NULL";
        }
    }
}
