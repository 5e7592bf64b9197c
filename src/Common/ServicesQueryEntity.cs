/*
 * Defines two request shapes for service records. ServiceQuery extends the shared query entity
 * with service, house and business IDs, StyleCatalog and CatalogType values, status, contact
 * details, content, a score and a remark. ServiceIDEntity is a standalone holder for a business
 * ID, a photo annex ID, a service ID and a long ReportPhoto value. Both are plain property bags
 * with no logic, so they rely entirely on callers to set consistent values.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 服务requery
    /// </summary>
    public class ServiceQuery : O2OQueryEntity
    {
        private long _ServiceID;
        private int _PrecinctID;
        private long _HouseID;
        private string _StyleCatalog;
        /// <summary>
        /// Status is a string, not a number, so any text, including null or empty, passes through
        /// unchanged.
        /// </summary>
        private string _Status;
        /// <summary>
        /// A byte, so values range from 0 to 255 and an unset query reports 0.
        /// </summary>
        private byte _CatalogType;
        private string _ContactName;
        private string _ContactPhone;
        private string _Content;
        /// <summary>
        /// An int with no range check, so negative or very large scores are stored as given.
        /// </summary>
        private int _Score;
        private string _Remark;
        private long _BusinessID;
        /// <summary>
        /// WyPhotoAnnexID is long, the same type as PhotoAnnexID in ServiceIDEntity below.
        /// </summary>
        private long _WyPhotoAnnexID;
        private string _WyServiceNo;

        public long ServiceID
        {
            get { return _ServiceID; }
            set { _ServiceID = value; }
        }

        public int PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        public string StyleCatalog
        {
            get { return _StyleCatalog; }
            set { _StyleCatalog = value; }
        }

        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public byte CatalogType
        {
            get { return _CatalogType; }
            set { _CatalogType = value; }
        }

        public string ContactName
        {
            get { return _ContactName; }
            set { _ContactName = value; }
        }

        public string ContactPhone
        {
            get { return _ContactPhone; }
            set { _ContactPhone = value; }
        }

        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        public int Score
        {
            get { return _Score; }
            set { _Score = value; }
        }

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        public long BusinessID
        {
            get { return _BusinessID; }
            set { _BusinessID = value; }
        }

        public long WyPhotoAnnexID
        {
            get { return _WyPhotoAnnexID; }
            set { _WyPhotoAnnexID = value; }
        }

        public string WyServiceNo
        {
            get { return _WyServiceNo; }
            set { _WyServiceNo = value; }
        }


    }

    /// <summary>
    /// 查询ID实体
    /// </summary>
    public class ServiceIDEntity
    {
        private long _BusinessID;
        private long _PhotoAnnexID;
        /// <summary>
        /// Unlike the long IDs beside it, ServicesID is a string, so it can hold text that is not a
        /// single number; nothing here parses it.
        /// </summary>
        private string _ServicesID;
        private long _ReportPhoto;

        public long BusinessID
        {
            get { return _BusinessID; }
            set { _BusinessID = value; }
        }

        public long PhotoAnnexID
        {
            get { return _PhotoAnnexID; }
            set { _PhotoAnnexID = value; }
        }
        
        public string ServicesID
        {
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }

        public long ReportPhoto
        {
            get { return _ReportPhoto; }
            set { _ReportPhoto = value; }
        }
    }
}
