/*
 * Tests check Urpoly's reported degree, and that Dispose sets every pointer field to null and can
 * run a second time.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using urputil;
using Xunit;

namespace tests
{
	public class UrpolyTests
	{
		[Fact]
		public void MaxDegreeIs2000()
		{
			using (Urpoly poly = new Urpoly())
			{
				Assert.Equal(2000, poly.MaxDegree());
			}
		}

		/// <summary>
		/// Mono's FieldInfo.SetValue cannot set a pointer field; a stfld can.
		/// </summary>
		static void SetPointer(Urpoly poly, FieldInfo field, IntPtr value)
		{
			// The last argument skips visibility checks, so the emitted code can store into
			// Urpoly's non-public fields.
			DynamicMethod set = new DynamicMethod("set", null, new[] { typeof(Urpoly), typeof(IntPtr) }, typeof(Urpoly), true);
			ILGenerator il = set.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_1);
			il.Emit(OpCodes.Stfld, field);
			il.Emit(OpCodes.Ret);
			set.Invoke(null, new object[] { poly, value });
		}

		[Fact]
		public unsafe void DisposeReleasesEveryBlockOnce()
		{
			Urpoly poly = new Urpoly();
			FieldInfo[] fields = typeof(Urpoly).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
			// Each pointer field gets its own 64-byte unmanaged block, so Dispose has a real block
			// to free in each.
			foreach (FieldInfo field in fields)
				if (field.FieldType.IsPointer)
					SetPointer(poly, field, Marshal.AllocHGlobal(64));
			poly.Dispose();
			foreach (FieldInfo field in fields)
				if (field.FieldType.IsPointer)
					Assert.True(Pointer.Unbox(field.GetValue(poly)) == null, field.Name);
			// All fields are null now, so this checks that a repeated Dispose does not throw.
			poly.Dispose();
		}
	}
}
