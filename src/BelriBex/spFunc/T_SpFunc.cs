/*
 * Stores one special function's token type, argument count and tag; clear resets all three to
 * none/zero, marking the entry invalid.
 */
using BelriBex.scrTypedef;

//特殊関数の情報クラス
//名称、引数の数、タグ番号
namespace BelriBex.spFunc {
	/// <summary>
	/// As a struct it is copied on assignment, so calling clear on a copy leaves the original entry
	/// unchanged.
	/// </summary>
	internal struct T_SpFunc {
		public EToken type;
		public int argnum;
		public eFUNC1 pcode;

		//======================================================
		//特殊関数情報
		//型: int
		//引数の数: int
		//関数の判別タグ: eFUNC1
		public T_SpFunc(EToken _type, int _argnum, eFUNC1 _pcode) {
			this.type = _type;
			this.argnum = _argnum;
			this.pcode = _pcode;
		}

		//無効化
		public void clear() {
			this.type = EToken.TK_NONE;
			this.argnum = 0;
			this.pcode = eFUNC1.SPFUNC1_NONE;
		}
	}
}
