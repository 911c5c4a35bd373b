using System;
using System.Runtime.Serialization;

namespace SBO
{
	/// <summary>
	///     General error while connection to UI API
	/// </summary>
	public class UiConnectionException : Exception
	{
		/// <summary>
		///     General error while connection to UIAPI
		/// </summary>
		/// <param name="error">Error text</param>
		/// <param name="ex">Inner exception</param>
		public UiConnectionException(string error, Exception ex)
			: base(error, ex)
		{
		}
	}


	/// <summary>
	///     General error while connection to DI API
	/// </summary>
	public class DiConnectionException : Exception
	{
		/// <summary>
		///     General error while connection to DI API
		/// </summary>
		/// <param name="error">Error text</param>
		public DiConnectionException(string error)
			: base(error)
		{
		}
	}

	/// <summary>
	///     Thrown instead of NullReferenceException when the UiCom isn't connected
	/// </summary>
	public class NotConnectedToUiException : Exception
	{
		/// <summary>
		///     Thrown instead of NullReferenceException when the UiCom isn't connected
		/// </summary>
		public NotConnectedToUiException()
			: base("No connected to UI")
		{
		}
	}

	/// <summary>
	///     Thrown instead of NullReferenceException when the DiCom isn't connected
	/// </summary>
	public class NotConnectedToDiException : Exception
	{
		/// <summary>
		///     Thrown instead of NullReferenceException when the DiCom isn't connected
		/// </summary>
		public NotConnectedToDiException()
			: base("No connected to DI")
		{
		}
	}

	/// <summary>
	///     Thrown when an instance of the User Interface API wasn't found
	/// </summary>
	public class NoApplicationException : Exception
	{
		/// <summary>
		///     Thrown when no instance of the UI can be found.
		/// </summary>
		public NoApplicationException()
			: base("No running client application of SAP Business One found")
		{
		}
	}

	/// <summary>
	///     Thrown when a menu value is null
	/// </summary>
	public class MenuNullException : Exception
	{
		/// <summary>
		///     Thrown when a menu value is null
		/// </summary>
		public MenuNullException()
			: base("Menu with value null sent along")
		{
		}
	}

	/// <summary>
	///     Thrown if you try to set next auto number on a form that's not in add mode
	/// </summary>
	public class SetNextAutoNumberNotInAddModeException : Exception
	{
		/// <summary>
		///     Thrown if you try to set next auto number on a form that's not in add mode
		/// </summary>
		public SetNextAutoNumberNotInAddModeException()
			: base("Can't SetNextAutoNumber on a form that is not in add mode")
		{
		}
	}

	/// <summary>
	///     Thrown if you try to set next auto number on a form without the BrowseBy property set
	/// </summary>
	public class SetNextAutoNumberNoBrowseByException : Exception
	{
		/// <summary>
		///     Thrown if you try to set next auto number on a form without the BrowseBy property set
		/// </summary>
		public SetNextAutoNumberNoBrowseByException()
			: base("Can't SetNextAutoNumber on a form that does not have the BrowseBy property set")
		{
		}
	}

	/// <summary>
	///     Thrown if you try to set next auto number on a system defined form
	/// </summary>
	public class SetNextAutoNumberSystemFormException : Exception
	{
		/// <summary>
		///     Thrown if you try to set next auto number on a system defined form
		/// </summary>
		public SetNextAutoNumberSystemFormException()
			: base("Can't SetNextAutoNumber on a system form")
		{
		}
	}

	/// <summary>
	/// Marked serializable but has no serialization constructor, unlike ObjectKeyException below.
	/// </summary>
	[Serializable]
	public class FormCreationException : Exception
	{
		/// <summary>
		///     Thrown if Form object could not be create with given info
		/// </summary>
		public FormCreationException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Carries the full set of standard exception constructors, including the protected one that
	/// serialization uses.
	/// </summary>
	[Serializable]
	public class ObjectKeyException : Exception
	{
		public ObjectKeyException()
		{
		}

		public ObjectKeyException(string message) : base(message)
		{
		}

		public ObjectKeyException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Needed so the exception can be rebuilt when deserialized.
		/// </summary>
		protected ObjectKeyException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
