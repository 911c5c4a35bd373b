/*
 * An exception that keeps the SQL text that failed next to the usual message and inner exception.
 */
using System;

namespace SBO.AddonLogic.Model
{
	[Serializable]
	public class SqlErrorException : Exception
	{
		public SqlErrorException(String message, String sqlThatFailed) : base(message)
		{
			this.SqlThatFailed = sqlThatFailed;
		}

		public SqlErrorException(String message, String sqlThatFailed, Exception inner) : base(message, inner)
		{
			this.SqlThatFailed = sqlThatFailed;
		}


		private String _sqlThatFailed;
		public String SqlThatFailed
		{
			get { return _sqlThatFailed; }
			set { _sqlThatFailed = value; }
		}

		/// <summary>
		/// Puts "SQL Failed:" and the SQL on the first line, ahead of the standard exception text.
		/// </summary>
		public override String ToString()
		{
			return "SQL Failed: " + this.SqlThatFailed + Environment.NewLine + base.ToString();
		}
	}
}
