/*
 * Thin service over CompanyDao for company records: Get and GetList pass straight through, while
 * Save and Delete first attach the current user from SystemUsers.UserID before handing off. Save
 * chooses between insert and update from the entity's ID.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Property.Dao;
using ObteLix.O2O.Property.Entity;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;

namespace ObteLix.O2O.Property.Service
{
    /// <summary>
    /// 企业信息服务类
    /// </summary>
    public class CompanyService
    {
        /// <summary>
        /// Each service instance creates and keeps its own CompanyDao, so no state is shared
        /// between instances.
        /// </summary>
        private readonly CompanyDao dao = new CompanyDao();
        /// <summary>
        /// 获取企业
        /// </summary>
        /// <param name="id">唯一标识</param>
        /// <returns>对象实体 Entity.Company</returns>
        public CompanyEntity Get(int id)
        {
            return dao.GetEntity(id);
        }
        /// <summary>
        /// 保存实体 Entity.Company
        /// </summary>
        /// <param name="entity">实体 Entity.Company</param>
        /// <returns>大于0，以identity标识为值、小于0操作失败</returns>
        public ReturnCode Save(CompanyEntity entity)
        {
            // Create and update audit fields get the same user and timestamp before the branch, on
            // insert and update alike, and the caller's entity is changed in place.
            entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
            entity.CreateTime = entity.UpdateTime = DateTime.Now;
            ReturnCode rc;
            // An ID of 0 means the entity is not stored yet, so it is added; any other value,
            // negative included, goes to Update.
            if (entity.ID != 0)
            {
                rc = dao.Update(entity);
            }
            else
            {
                rc = dao.Add(entity);
            }
            return rc;
        }
        /// <summary>
        /// 删除企业
        /// </summary>
        /// <param name="id">企业ID</param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            return dao.Delete(id, SystemUsers.UserID);
        }
        /// <summary>
        /// 根据条件获取企业列表
        /// </summary>
        /// <param name="companyQuery">查询条件，继承基类QueryBase</param>
        /// <returns>结果集合 NSList.Entity.Company</returns>
        public NSList<CompanyEntity> GetList(QueryBase query)
        {
            return dao.GetList(query);
        }
    }
}
