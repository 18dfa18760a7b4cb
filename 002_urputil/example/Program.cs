using System;
using urputil;

namespace example
{
	/// <summary>
	/// Creates a Urpoly, prints its highest degree and disposes it twice.
	/// </summary>
	static class Program
	{
		static void Main()
		{
			Urpoly poly = new Urpoly();
			Console.WriteLine("MaxDegree: " + poly.MaxDegree());
			poly.Dispose();
			poly.Dispose();
			Console.WriteLine("Disposed twice.");
		}
	}
}
