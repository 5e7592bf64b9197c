/*
 * Runs a set of O2O_Property_ stored procedures, one per public method, and returns each
 * procedure's result set as a DataTable. Every method follows the same path: it copies fields of a
 * query object into a ParameterList, runs a named procedure through DataSource.RunProc into a new
 * DataTable, and on a negative return code throws an Exception whose message is the first cell of
 * the first result row. The class has no fields, so calls share no state and may be made in any
 * order on any instance. GetPrecinctList is the one method that also hands the return code back,
 * as a total.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Common;

namespace ObteLix.O2O.Property.Dao
{
    /// <summary>
    /// Holds no fields and declares no constructor, so every instance behaves the same and each
    /// method stands alone.
    /// </summary>
    public class CityDao
    {
        /// <summary>
        /// 获取城市列表
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取城市列表</returns>
        public DataTable GetCityList(CityQuery queryEntity)
        {
            // Size 0 goes with the fixed-width TinyInt parameter, while the VarChar keyword is
            // given a length of 100.
            ParameterList ospar = new ParameterList();
            ospar.addParameter("@Type",  SqlDbType.TinyInt, 0, queryEntity.Type);
            ospar.addParameter("@KeyWord", SqlDbType.VarChar, 100, queryEntity.KeyWord);
            DataTable dtReturn = new DataTable();
            // RunProc fills dtReturn in place and reports the outcome through the returned code.
            // That code is the only failure signal checked here, and any non-negative value is
            // treated as success, with the table returned as filled.
            ReturnCode code = DataSource.RunProc("O2O_Property_GetCity", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                // On failure the first column of the first row is read as the error text. If no
                // rows came back, the guard skips the read and the message stays empty, so the
                // caller gets an Exception with an empty message instead of an index error on
                // Rows[0].
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                // The plain Exception type carries no code, so callers that need to handle a
                // procedure failure must catch Exception and rely on the message.
                throw new Exception(msg);
            }

            // The table is returned as filled, including when it holds zero rows.
            return dtReturn;

        }


        /// <summary>
        /// 获取小区列表
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <param name="total">总数</param>
        /// <returns>获取小区列表</returns>
        public DataTable GetPrecinctList(CityQuery queryEntity, out int total)
        {
            ParameterList ospar = new ParameterList();
            ospar.addParameter("@CityID", SqlDbType.Int, 0,queryEntity.CityID);
            ospar.addParameter("@LngLat", SqlDbType.VarChar, 100, queryEntity.LngLat);
            ospar.addParameter("@KeyWord", SqlDbType.VarChar, 100, queryEntity.KeyWord);
            // PageIndex and PageSize are passed straight through. Nothing here slices the rows, so
            // the table is returned as the procedure produced it.
            ospar.addParameter("@PageIndex", SqlDbType.Int, 0, queryEntity.PageIndex);
            ospar.addParameter("@PageSize", SqlDbType.Int, 0, queryEntity.PageSize);
            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("O2O_Property_GetPrecinct", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }
            // The return code doubles as the total. Once the negative case has thrown, code.Code
            // is non-negative and is copied to total: a code of 37 gives total = 37, whatever
            // number of rows the current page holds. On the throw path the out value never reaches
            // the caller.
            total = code.Code;
            return dtReturn;
        }

        /// <summary>
        /// 获取楼宇单元下的房屋列表
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取楼宇单元下的房屋列表</returns>
        public DataTable GetChildHouse(HouseQueryBase queryEntity)
        {
            ParameterList ospar = new ParameterList();
            // HouseID is sent as BigInt while PrecinctID is sent as Int, so the two identifiers
            // are typed differently on the way to the procedure.
            ospar.addParameter("@HouseID", SqlDbType.BigInt, 0, queryEntity.HouseID);
            ospar.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            
            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("O2O_Property_GetChildHouse", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }

            return dtReturn;

        }

        /// <summary>
        /// 获取区域下的子区域
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取区域下的子区域</returns>
        public DataTable GetChildDistrict(DistrictQueryBase queryEntity)
        {
            ParameterList ospar = new ParameterList();
            // The area code is a string of up to 20 characters, not a numeric identifier, and it
            // is the only filter this procedure receives.
            ospar.addParameter("@AreaCode", SqlDbType.VarChar, 20, queryEntity.AreaCode);

            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("O2O_Property_GetChildDistrict", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }

            return dtReturn;

        }

        /// <summary>
        ///  获取小区的公司地址
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取小区的公司地址</returns>
        public DataTable GetPrecinctOwnerAddress(HouseQueryBase queryEntity)
        {
            ParameterList ospar = new ParameterList();
            // OwnerID and PrecinctID both come from the HouseQueryBase. SwitchPrecinct sends the
            // same pair, and GetHomePagePics adds LngLat and CategoryKey to it.
            ospar.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            ospar.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);

            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("O2O_Property_GetPrecinctOwnerAddress", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }

            return dtReturn;
        }

        /// <summary>
        /// 获取小区主页图片信息
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取小区主页图片信息</returns>
        public DataTable GetHomePagePics(HouseQueryBase queryEntity)
        {
            ParameterList ospar = new ParameterList();
            ospar.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            ospar.addParameter("@LngLat", SqlDbType.VarChar, 50, queryEntity.LngLat);
            ospar.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            ospar.addParameter("@CategoryKey", SqlDbType.VarChar, 0, queryEntity.CategoryKey);

            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("O2O_Property_GetHomePagePics", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }

            return dtReturn;
        }

        /// <summary>
        /// 获取小区基础信息
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取小区基础信息</returns>
        public DataTable GetPrecinctDesktop(QueryCode8019 queryEntity)
        {
            ParameterList ospar = new ParameterList();
            ospar.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            // IsHome travels as Int and SectionKey as NVarChar, both taken from QueryCode8019
            // together with the precinct identifier.
            ospar.addParameter("@IsHome", SqlDbType.Int, 0, queryEntity.IsHome);
            ospar.addParameter("@SectionKey", SqlDbType.NVarChar, 0, queryEntity.SectionKey);

            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("O2O_Property_GetPrecinctDesktop", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }

            return dtReturn;
        }

        /// <summary>
        /// 获取小区相关公司权限
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取小区相关公司权限</returns>
        public DataTable GetPrecinctPageLink(HouseQueryBase queryEntity)
        {
            ParameterList ospar = new ParameterList();
            // Only the precinct identifier is sent here; unlike the neighbouring methods, no owner
            // filter is passed to this procedure.
            ospar.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);

            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("O2O_Property_GetPrecinctPageLink", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }

            return dtReturn;
        }

        /// <summary>
        /// 获取小区切换的公司
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取小区切换的公司</returns>
        public DataTable SwitchPrecinct(HouseQueryBase queryEntity)
        {
            ParameterList ospar = new ParameterList();
            // The parameters match GetPrecinctOwnerAddress exactly; only the procedure that runs
            // differs.
            ospar.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            ospar.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);

            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("O2O_Property_SwitchPrecinct", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }

            return dtReturn;
        }


        /// <summary>
        /// 获取联系方式列表
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取联系方式列表</returns>
        public DataTable Dao8037(QueryCode8037 queryEntity)
        {
            ParameterList ospar = new ParameterList();
            ospar.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            // LngLat goes here as NVarChar of 50, while GetHomePagePics sends it as VarChar of 50
            // and GetPrecinctList as VarChar of 100.
            ospar.addParameter("@LngLat", SqlDbType.NVarChar, 50, queryEntity.LngLat);
            ospar.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);


            DataTable dtReturn = new DataTable();
            // Dao8037 runs O2O_Property_GetContactList and uses the same failure handling as every
            // other method in this class.
            ReturnCode code = DataSource.RunProc("O2O_Property_GetContactList", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }

            return dtReturn;
        }

    }

}
