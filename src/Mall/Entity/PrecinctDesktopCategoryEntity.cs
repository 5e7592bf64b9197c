/*
 * Links a precinct to one desktop section, pairing a SectionKey with its display SectionName, all
 * through plain get/set properties with no checks.
 */
using COSystemLib.Base;
namespace ObteLix.O2O.Mall.Entity
{
	public class PrecinctDesktopCategoryEntity : NSEntityBase
	{
		#region 变量
		
		private long _id;
		/// <summary>
		/// PrecinctID is long here, whereas PayConfigEntity.PrecinctID is int.
		/// </summary>
		private long _precinctID;
		private string _sectionKey;
		private string _sectionName;
        #endregion
		
		#region 属性

		public long ID
		{
			set {_id = value;}
			get {return _id;}
		}
		
		public long PrecinctID 
		{
			set {_precinctID = value;}
			get {return _precinctID;}
		}
		
		public string SectionKey 
		{
			set {_sectionKey = value;}
			get {return _sectionKey;}
		}
		
		public string SectionName 
		{
			set {_sectionName = value;}
			get {return _sectionName;}
		}
		
		#endregion
	}
}
