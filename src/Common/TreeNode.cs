/*
 * An abstract base for entities that form a tree, deriving from NSEntityBase. Each node stores its
 * own ID, its order among siblings, its parent's ID, a layer number and a list of children. No
 * code here links these values, so ParentID, Layer and Children are only consistent if whoever
 * builds the tree keeps them so.
 */
using System.Collections.Generic;
using System.Collections;
using COSystemLib.Base;

namespace ObteLix.O2O.Common
{
	/// <summary>
	///  可以产生树型结构的Entity基类。
	///  此类的所有继承类可作为Bean数据类型作为
	///  《NS界面组件：TreeView的Bean数据类型》来应用。
	/// </summary>
    public abstract class TreeNode : NSEntityBase
    {
		private long _ID;
		/// <summary>
		/// 结点ID
		/// </summary>
		public long ID { 
			set{ this._ID = value; }
			get{ return this._ID; }} 
		private int _OrderID;
		/// <summary>
		/// 结点顺序号
		/// </summary>
		public int OrderID { 
			set{ this._OrderID = value; }
			get{ return this._OrderID; }} 
		/// <summary>
		/// Holds only a number; nothing here checks that a node with this ID exists or that the
		/// chain of parents has no cycle.
		/// </summary>
		private long _ParentID;
		/// <summary>
		/// 结点父ID
		/// </summary>
		public long ParentID { 
			set{ this._ParentID = value; }
			get{ return this._ParentID; }} 
		/// <summary>
		/// Set directly rather than computed from the depth in ParentID.
		/// </summary>
		private int _Layer;
		/// <summary>
		/// 结点层次
		/// </summary>
		public int Layer { 
			set{ this._Layer = value; }
			get{ return this._Layer; }} 
		//子结点列表
		private IList _Children;
		/// <summary>
		/// A non-generic IList that is null until assigned; its items are untyped object
		/// references, so readers must cast them.
		/// </summary>
		public IList Children{
			set{ this._Children = value; }
			get{ return this._Children; }}
	}
}
