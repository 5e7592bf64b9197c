/*
 * Looks up, inserts and updates payment configuration rows. Query picks at most one row, narrowed
 * by the first non-zero scope ID and, if set, by pay type. Add inserts a full configuration and
 * copies the new identity onto the entity. Update rewrites only the account and key fields of an
 * existing row.
 */
using ObteLix.O2O.Mall.Entity;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Linq;
using ObteLix.O2O.Mall.Common.Query;


namespace ObteLix.O2O.Mall.Dao
{
    public class PayConfigDao : NSDAOBase
    {
        public PayConfigDao()
        {
            TableName = "Wygl_System_PayConfig";
        }
        /// <summary>
        /// 取得支付配置
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public PayConfigEntity Query(PayConfigQuery query)
        {
            // TOP 1 together with FirstOrDefault means the caller gets one entity or null, never a
            // list.
            string sql = @"SELECT TOP 1 * FROM Wygl_System_PayConfig WHERE 1 = 1";
            var ps = new ParameterList();

            // The scope filters form an else-if chain in the order ID, ShopID, PrecinctID,
            // CompanyID, so only the first non-zero one is used: ShopID 5 with CompanyID 2 filters
            // on ShopID 5 alone.
            if (query.ID != 0)
            {
                sql += " AND ID = @ID";
                ps.addParameter("@ID", SqlDbType.Int, 4, query.ID);
            }
            else if (query.ShopID != 0)
            {
                sql += " AND ShopID = @ShopID";
                ps.addParameter("@ShopID", SqlDbType.Int, 4, query.ShopID);
            }
            else if (query.PrecinctID != 0)
            {
                sql += " AND PrecinctID = @PrecinctID";
                ps.addParameter("@PrecinctID", SqlDbType.Int, 4, query.PrecinctID);
            }
            else if (query.CompanyID != 0)
            {
                sql += " AND CompanyID = @CompanyID";
                ps.addParameter("@CompanyID", SqlDbType.Int, 4, query.CompanyID);
            }

            // PayType is added on its own, after whichever scope filter was chosen. When every
            // field is zero, no filter applies and the first row the server returns is used.
            if (query.PayType != 0)
            {
                sql += " AND PayType = @PayType";
                ps.addParameter("@PayType", SqlDbType.Int, 4, query.PayType);
            }

            var dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            var entities = new NSList<PayConfigEntity>(dt);
            return entities.FirstOrDefault();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode Add(PayConfigEntity entity)
        {

            // All twenty columns are written in one statement, and SELECT @@IDENTITY in the same
            // batch returns the new row's ID.
            string sqlText = @"
INSERT INTO Wygl_System_PayConfig(ServerPassword,MD5Key,Partner,AlipayKey,RSAPrivateKey,RSAPublicKey,SignType,InputCharset,PrecinctShortName,PayType,CompanyID,ShopID,SellerEmail,NotifyUrl,CallBackUrl,MerchantUrl,NWPartner,ObtelixServeeUrl,ServerAccount,PrecinctID)
VALUES (@ServerPassword,@MD5Key,@Partner,@AlipayKey,@RSAPrivateKey,@RSAPublicKey,@SignType,@InputCharset,@PrecinctShortName,@PayType,@CompanyID,@ShopID,@SellerEmail,@NotifyUrl,@CallBackUrl,@MerchantUrl,@NWPartner,@ObtelixServeeUrl,@ServerAccount,@PrecinctID)
SELECT @@IDENTITY";
            ParameterList ps = new ParameterList();
            ps.addParameter("@ServerPassword", SqlDbType.VarChar, 200, entity.ServerPassword);
            ps.addParameter("@MD5Key", SqlDbType.VarChar, 100, entity.MD5Key);
            ps.addParameter("@Partner", SqlDbType.VarChar, 100, entity.Partner);
            ps.addParameter("@AlipayKey", SqlDbType.VarChar, 100, entity.AlipayKey);
            ps.addParameter("@RSAPrivateKey", SqlDbType.VarChar, 2000, entity.RSAPrivateKey);
            ps.addParameter("@RSAPublicKey", SqlDbType.VarChar, 2000, entity.RSAPublicKey);
            ps.addParameter("@SignType", SqlDbType.VarChar, 10, entity.SignType);
            ps.addParameter("@InputCharset", SqlDbType.VarChar, 10, entity.InputCharset);
            ps.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, entity.PrecinctShortName);
            ps.addParameter("@PayType", SqlDbType.Int, 4, entity.PayType);
            ps.addParameter("@CompanyID", SqlDbType.Int, 4, entity.CompanyID);
            ps.addParameter("@ShopID", SqlDbType.Int, 4, entity.ShopID);
            ps.addParameter("@SellerEmail", SqlDbType.VarChar, 200, entity.SellerEmail);
            ps.addParameter("@NotifyUrl", SqlDbType.VarChar, 200, entity.NotifyUrl);
            ps.addParameter("@CallBackUrl", SqlDbType.VarChar, 200, entity.CallBackUrl);
            ps.addParameter("@MerchantUrl", SqlDbType.VarChar, 200, entity.MerchantUrl);
            ps.addParameter("@NWPartner", SqlDbType.VarChar, 50, entity.NWPartner);
            ps.addParameter("@ObtelixServeeUrl", SqlDbType.VarChar, 200, entity.ObtelixServeeUrl);
            ps.addParameter("@ServerAccount", SqlDbType.VarChar, 200, entity.ServerAccount);
            ps.addParameter("@PrecinctID", SqlDbType.Int, 4, entity.PrecinctID);

            var dt = new DataTable();
            var ret = DataSource.Query(sqlText, ps, dt);
            // The ID is copied back only when the code is 100 and exactly one row comes back; any
            // other result leaves entity.ID unchanged.
            if (ret.Code == 100 && dt.Rows.Count == 1)
            {
                entity.ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }

            return ret;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode Update(PayConfigEntity entity)
        {
            // Only SellerEmail, Partner, AlipayKey, the two RSA keys and MD5Key change. The URLs,
            // charset, sign type, pay type and scope IDs stay as stored.
            string sqlText = @"
UPDATE Wygl_System_PayConfig 
SET    SellerEmail = @SellerEmail,
       Partner = @Partner,
       AlipayKey = @AlipayKey,
       RSAPrivateKey = @RSAPrivateKey,
       RSAPublicKey = @RSAPublicKey,
       MD5Key = @MD5Key
WHERE ID = @ID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@Partner", SqlDbType.VarChar, 100, entity.Partner);
            ps.addParameter("@AlipayKey", SqlDbType.VarChar, 100, entity.AlipayKey);
            ps.addParameter("@RSAPrivateKey", SqlDbType.VarChar, 2000, entity.RSAPrivateKey);
            ps.addParameter("@RSAPublicKey", SqlDbType.VarChar, 2000, entity.RSAPublicKey);
            ps.addParameter("@MD5Key", SqlDbType.VarChar, 2000, entity.MD5Key);
            ps.addParameter("@SellerEmail", SqlDbType.VarChar, 200, entity.SellerEmail);
            // The row is found by entity.ID alone; if no row has that ID, nothing is changed and
            // the Execute result is still returned.
            ps.addParameter("@ID", SqlDbType.Int, 4, entity.ID);

            return DataSource.Execute(sqlText, ps);
        }


    }
}
