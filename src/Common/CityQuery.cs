/*
 * Carries a city ID, a keyword and a byte type on top of the inherited query fields, and unset
 * members keep their defaults of zero or null.
 */
using System;

namespace ObteLix.O2O.Common
{
    public class CityQuery : O2OQueryEntity
    {
        private int _CityID;
        private string _KeyWord;
        private byte _Type;

        public int CityID
        {
            get { return _CityID; }
            set { _CityID = value; }
        }

        public string KeyWord
        {
            get { return _KeyWord; }
            set { _KeyWord = value; }
        }

        public byte Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

    }
}
