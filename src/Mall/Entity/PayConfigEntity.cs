/*
 * Holds one payment configuration. It covers the pay type as a plain int, notify, callback and
 * merchant URLs, partner and server account identifiers, and signing settings: MD5Key, an RSA key
 * pair, SignType and InputCharset. It also records the company, precinct and shop the
 * configuration is scoped to. Every member is a get/set property over a private field, and no
 * value is validated or transformed, so strings come back exactly as set.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Mall.Entity
{
	public class PayConfigEntity : NSEntityBase
	{
		#region 变量
		
		private long _id;
		/// <summary>
		/// PayType is an int here, unlike the PayType enum used by OrderEntity, so comparing the
		/// two needs an explicit cast.
		/// </summary>
		private int _payType;
		private string _sellerEmail;
		private string _notifyUrl;
		private string _callBackUrl;
		private string _merchantUrl;
		private string _nWPartner;
		private string _obtelixServeeUrl;
		private string _serverAccount; 
		private string _serverPassword; 
		private string _mD5Key;
		private string _partner;
		private string _alipayKey;
		/// <summary>
		/// Both halves of the RSA key pair are kept as strings; this class does not parse them or
		/// check their format.
		/// </summary>
		private string _rSAPrivateKey;
		private string _rSAPublicKey;
		private string _signType;
		private string _inputCharset;
		private string _precinctShortName; 
		/// <summary>
		/// Scope keys differ in width: CompanyID and PrecinctID are int while ShopID is long,
		/// whereas OrderEntity.ShopID is int.
		/// </summary>
		private int _companyID;
		private int _precinctID;
		private long _shopID;
        #endregion
		
		#region 属性

		public long ID
		{
			set {_id = value;}
			get {return _id;}
		}
		
		public int PayType 
		{
			set {_payType = value;}
			get {return _payType;}
		}
		
		public string SellerEmail 
		{
			set {_sellerEmail = value;}
			get {return _sellerEmail;}
		}
		
		public string NotifyUrl 
		{
			set {_notifyUrl = value;}
			get {return _notifyUrl;}
		}
		
		public string CallBackUrl 
		{
			set {_callBackUrl = value;}
			get {return _callBackUrl;}
		}
		
		public string MerchantUrl 
		{
			set {_merchantUrl = value;}
			get {return _merchantUrl;}
		}
		
		public string NWPartner 
		{
			set {_nWPartner = value;}
			get {return _nWPartner;}
		}
		
		public string ObtelixServeeUrl 
		{
			set {_obtelixServeeUrl = value;}
			get {return _obtelixServeeUrl;}
		}
		
		public string ServerAccount 
		{
			set {_serverAccount = value;}
			get {return _serverAccount;}
		}
		
		public string ServerPassword 
		{
			set {_serverPassword = value;}
			get {return _serverPassword;}
		}
		
		public string MD5Key 
		{
			set {_mD5Key = value;}
			get {return _mD5Key;}
		}
		
		public string Partner 
		{
			set {_partner = value;}
			get {return _partner;}
		}
		
		public string AlipayKey 
		{
			set {_alipayKey = value;}
			get {return _alipayKey;}
		}
		
		public string RSAPrivateKey 
		{
			set {_rSAPrivateKey = value;}
			get {return _rSAPrivateKey;}
		}
		
		public string RSAPublicKey 
		{
			set {_rSAPublicKey = value;}
			get {return _rSAPublicKey;}
		}
		
		public string SignType 
		{
			set {_signType = value;}
			get {return _signType;}
		}
		
		public string InputCharset 
		{
			set {_inputCharset = value;}
			get {return _inputCharset;}
		}
		
		public string PrecinctShortName 
		{
			set {_precinctShortName = value;}
			get {return _precinctShortName;}
		}
		
		public int CompanyID 
		{
			set {_companyID = value;}
			get {return _companyID;}
		}
		
		public int PrecinctID 
		{
			set {_precinctID = value;}
			get {return _precinctID;}
		}
		
		public long ShopID 
		{
			set {_shopID = value;}
			get {return _shopID;}
		}
		
		#endregion
	}
}
