/*
 * Declares an internal class whose static Initialize method and public constructor both have empty
 * bodies and are marked never to be inlined.
 */
namespace RuntimeSupport
{
	internal class ModuleInitializer
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ModuleInitializer()
		{
		}
	}
}
