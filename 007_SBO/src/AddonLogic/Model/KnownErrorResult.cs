/*
 * Carries the outcome of checking an error against the known errors: whether it matched, whether
 * the error form should be shown, a solution link and whether to write to the event log.
 */
using System;

namespace SBO.AddonLogic.Model
{
    class KnownErrorResult
    {
        private bool _wasKnownError;

		public bool WasKnownError
		{
			get { return _wasKnownError; }
			// The protected internal setter lets only this assembly or derived types change the
			// value after construction.
			protected internal set { _wasKnownError = value; }
		}

        private bool _shouldDisplayErrorForm;

        public bool ShouldDisplayErrorForm
        {
            get { return _shouldDisplayErrorForm; }
            protected internal set { _shouldDisplayErrorForm = value; }
        }

        private String _solutionUrl;

        public String SolutionUrl
        {
            get { return _solutionUrl; }
            protected internal set { _solutionUrl = value; }
        }

        private bool _shouldLogToEventLog;

        public bool ShouldLogToEventLog
        {
            get { return _shouldLogToEventLog; }
            protected internal set { _shouldLogToEventLog = value; }
        }

        /// <summary>
        /// Sets all four values through their properties.
        /// </summary>
        public KnownErrorResult(bool wasKnownError, bool shouldDisplayErrorForm, String solutionUrl, bool shouldLogToEventLog)
        {
            this.WasKnownError = wasKnownError;
            this.ShouldDisplayErrorForm = shouldDisplayErrorForm;
            this.SolutionUrl = solutionUrl;
            this.ShouldLogToEventLog = shouldLogToEventLog;
        }

    }
}
