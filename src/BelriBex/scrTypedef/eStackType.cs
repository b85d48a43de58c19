namespace BelriBex.scrTypedef {
	/// <summary>
	/// Operand kinds of an instruction (T_ScriptVCODE.v0, v1): STACK pops the operand, IMM takes
	/// it from data0/data1, PUSH as MOV's destination pushes the source, INT and FLOAT are
	/// constants, and the variables are indexed by data0/data1.
	/// </summary>
	enum eStackType : byte {
		STACK = 0x00,
		IMM = 0x01,
		PUSH = 0x02,
		INT = 0x03,
		FLOAT = 0x04,
		GLOBAL_VARIABLE = 0x05,
		LOCAL_VARIABLE = 0x06
	}

}
