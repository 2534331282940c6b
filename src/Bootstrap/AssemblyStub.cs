/*
 * An internal class with a private static flag, and a static Initialize and a constructor that are
 * both empty and marked never to be inlined.
 */
namespace Bootstrap {
	using System.Runtime.CompilerServices;
 
	internal class AssemblyStub {
		private static bool isInitialized = false ;
	 
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize () {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssemblyStub () {
		}
	}
}
