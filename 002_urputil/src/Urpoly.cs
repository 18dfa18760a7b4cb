using System;

namespace urputil
{
	public class Urpoly : IDisposable
	{
		private int precision;
		private unsafe prf.PrfPolynomial* prfpoly;
		private unsafe std.FactorData* p;
		private unsafe std.FactorData* pred;
		private unsafe std.FactorData* root;
		private unsafe mprf.MultiPrecisionPolynomial* mprfpoly;
		private unsafe std.EvaluationData* mp;
		private unsafe std.EvaluationData* mpred;
		private unsafe std.EvaluationData* mroot;

		void Checkpoint()
		{
		}
		unsafe void ReleaseResources()
		{
			Module1.DeleteFactorData(p);
			p = null;
			Module1.DeleteFactorData(pred);
			pred = null;
			Module1.DeleteFactorData(root);
			root = null;
			// The multi-precision pointers reach DeleteEvaluationData and
			// DeleteMultiPrecisionPolynomial only when non-null, and every pointer is cleared
			// once passed on, so a repeated call never gives them the same pointer twice.
			if (mp != null) Module1.DeleteEvaluationData(mp, 3);
			mp = null;
			if (mpred != null) Module1.DeleteEvaluationData(mpred, 3);
			mpred = null;
			if (mroot != null) Module1.DeleteEvaluationData(mroot, 3);
			mroot = null;
			if (mprfpoly != null) Module1.DeleteMultiPrecisionPolynomial(mprfpoly, 1);
			Module1.delete(prfpoly);
			prfpoly = null;
			mprfpoly = null;
			Checkpoint();
		}
		public int MaxDegree()
		{
			return 2000;
		}
		protected virtual void Dispose(bool disposing)
		{
			// Native memory is freed only when disposing is true.
			if (disposing)
				ReleaseResources();
			else
				Checkpoint();
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
