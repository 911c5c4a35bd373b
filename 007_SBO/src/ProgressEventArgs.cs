/*
 * Carries a progress snapshot as current and total counts, with an optional kind and payload that
 * default to NotSpecified and null.
 */
using System;

namespace SBO
{
	/// <summary>
	/// Event arguments of the ProgressEvent
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		public ProgressEventArgs(int progressCurrentCount, int progressTotalCount,
		                         ProgressEventArgsType progressType = ProgressEventArgsType.NotSpecified, object arguments = null)
		{
			ProgressCurrentCount = progressCurrentCount;
			ProgressTotalCount = progressTotalCount;
			ProgressType = progressType;
			Arguments = arguments;
		}

		/// <summary>
		/// The counts can only be set through the constructor, while the kind and payload stay
		/// settable.
		/// </summary>
		public int ProgressCurrentCount { get; private set; }
		public int ProgressTotalCount { get; private set; }
		public ProgressEventArgsType ProgressType { get; set; }
		public object Arguments { get; set; }
	}
}
