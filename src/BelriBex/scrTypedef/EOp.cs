namespace BelriBex.scrTypedef {
	/// <summary>
	/// Opcodes of the compiled script (T_ScriptVCODE.op). They take the numbers of the VPCPU_*
	/// codes of VPCODE, whose names the engine's mnemonics follow; OP_NONE (0) ends a function, so
	/// zeroed code after the last instruction stops it.
	/// </summary>
	enum EOp : byte {
		OP_NONE = 0x00,
		OP_ADD = 0x01,
		OP_SUB = 0x02,
		OP_MUL = 0x03,
		OP_DIV = 0x04,
		OP_MOD = 0x05,
		OP_AND = 0x06,
		OP_OR = 0x07,
		OP_XOR = 0x08,
		OP_SHL = 0x09,
		OP_SHR = 0x0a,
		OP_NOT = 0x0c,
		OP_INC = 0x0d,
		OP_DEC = 0x0e,
		OP_MOV = 0x0f,
		OP_MOVM = 0x10,
		OP_LEAS = 0x11,
		OP_PUSH = 0x12,
		OP_PUSH_I = 0x13,
		OP_PUSH_S = 0x14,
		OP_PUSH_M = 0x15,
		OP_TEMP_PUSHSP = 0x16,
		OP_TEMP_POPSP = 0x17,
		OP_COMPARE_BELOW = 0x70,
		OP_COMPARE_LESS_EQ = 0x71,
		OP_COMPARE_ABOVE = 0x72,
		OP_COMPARE_MORE_EQ = 0x73,
		OP_COMPARE_EQU = 0x74,
		OP_COMPARE_NOT = 0x75,
		OP_IF = 0x80,
		OP_CALL = 0x81,
		OP_RETURN = 0x82,
		OP_JMP = 0x83,
		OP_LABEL = 0x84,
		OP_CALLSPFUNC = 0x85,
		OP_CALLSPFUNC2 = 0x87
	}

}
