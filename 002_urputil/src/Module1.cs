using System;
using System.Runtime.InteropServices;

namespace prf
{
	/// <summary>
	/// Native polynomial block; only pointers to it are held.
	/// </summary>
	public struct PrfPolynomial
	{
	}
}

namespace std
{
	/// <summary>
	/// Native factor block; only pointers to it are held.
	/// </summary>
	public struct FactorData
	{
	}

	/// <summary>
	/// Native evaluation block; only pointers to it are held.
	/// </summary>
	public struct EvaluationData
	{
	}
}

namespace mprf
{
	/// <summary>
	/// Native multi-precision polynomial block; only pointers to it are held.
	/// </summary>
	public struct MultiPrecisionPolynomial
	{
	}
}

namespace urputil
{
	/// <summary>
	/// Releases the native blocks that Urpoly holds. A null pointer is harmless.
	/// </summary>
	internal static unsafe class Module1
	{
		/// <summary>
		/// Frees a factor block.
		/// </summary>
		public static void DeleteFactorData(std.FactorData* data)
		{
			Marshal.FreeHGlobal((IntPtr)data);
		}

		/// <summary>
		/// Frees an evaluation block; flags 3 means destroy and free.
		/// </summary>
		public static void DeleteEvaluationData(std.EvaluationData* data, int flags)
		{
			Marshal.FreeHGlobal((IntPtr)data);
		}

		/// <summary>
		/// Frees a multi-precision polynomial; flags 1 means destroy and free.
		/// </summary>
		public static void DeleteMultiPrecisionPolynomial(mprf.MultiPrecisionPolynomial* poly, int flags)
		{
			Marshal.FreeHGlobal((IntPtr)poly);
		}

		/// <summary>
		/// Frees a polynomial block.
		/// </summary>
		public static void delete(prf.PrfPolynomial* poly)
		{
			Marshal.FreeHGlobal((IntPtr)poly);
		}
	}
}
