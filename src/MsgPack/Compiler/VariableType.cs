/*
 * Marks a variable as either a local, which is zero, or an argument.
 */
using System.Linq.Expressions;
using System.Reflection.Emit;
using MsgPack.Serialization;

namespace MsgPack.Compiler
{
	public enum VariableType
	{
		Local,
		Arg
	}
}
