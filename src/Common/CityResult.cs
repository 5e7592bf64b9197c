/*
 * Holds one city record: an int ID, a name, a PY string and an IsHot value, all set and read
 * directly with no checks.
 */
namespace ObteLix.O2O.Common
{
    public class CityResult
    {
       #region 属性.

        int cityID;

        public int CityID
        {
            get { return cityID; }
            set { cityID = value; }
        }

        string cityName;

        public string CityName
        {
            get { return cityName; }
            set { cityName = value; }
        }

        /// <summary>
        /// A byte, so any value from 0 to 255 fits; unset it is 0.
        /// </summary>
        byte isHot;

        public byte IsHot
        {
            get { return isHot; }
            set { isHot = value; }
        }

        string py;

        public string PY
        {
            get { return py; }
            set { py = value; }
        }
        #endregion
    }
}
