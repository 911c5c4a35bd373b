using System;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
	/// <summary>
	/// Client type: Desktop or Browser
	/// </summary>
	[Guid("ED233FD5-81F7-4011-9EF4-1A216839D116")]
	public enum BoClientType
	{
		/// <summary>
		/// Desktop client
		/// </summary>
		ct_Desktop,
		/// <summary>
		/// Browser client
		/// </summary>
		ct_Browser
	}
}
