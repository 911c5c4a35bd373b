/*
 * Adds a Clear extension for ValidValues: it reads Count once, then removes index 0 that many
 * times, since each removal shifts later entries down.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI
{
    public static class ValidValuesExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Clear(this ValidValues validValues)
        {
            var ct = validValues.Count;
            for (var i = 0; i < ct; i++)
                validValues.Remove(0, BoSearchKey.psk_Index);
        }
    }
}
