/*
 * Holds one log prefix string shared by internal code in this namespace.
 */
using System.Runtime.CompilerServices;

namespace CodeStage.AntiCheat.Common
{
	internal class Constants
	{
		internal const string LOG_PREFIX = "[ACTk] ";
    }
}
