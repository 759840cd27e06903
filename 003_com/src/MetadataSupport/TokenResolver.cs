/*
 * Turns integer metadata tokens into runtime type and field handles, resolving both through one
 * shared static module handle.
 */
using System;
using System.Runtime.CompilerServices;

namespace MetadataSupport
{
	internal class TokenResolver
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			return moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeFieldHandle ResolveFieldHandle(int token)
		{
			return moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TokenResolver()
		{
		}

		/// <summary>
		/// Taken from the first module of this class's assembly, so tokens given to either resolver
		/// must belong to that module.
		/// </summary>
		internal static ModuleHandle moduleHandle = typeof(TokenResolver).Assembly.GetModules()[0].ModuleHandle;
	}
}
