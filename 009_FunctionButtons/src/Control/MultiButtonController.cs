using System;
using System.Collections.Generic;
using FunctionButtons.Model;

namespace FunctionButtons.Control
{
    // SKELETON (helper fb-multi replaces this file)
    public static class MultiButtonController
    {
        public static List<MultiButtonConfiguration> GetConfigurations() { throw new NotImplementedException(); }
        public static string GetNextCode(List<string> codesInUse) { throw new NotImplementedException(); }
        public static void Refresh() { throw new NotImplementedException(); }
        public static Dictionary<string, string> GetValidValuesForMultiButton(string code) { throw new NotImplementedException(); }
        public static MultiButtonConfigurationLine GetMultiButtonLine(int code, int line) { throw new NotImplementedException(); }
        public static void CreateMetadata(ref bool metadataChanges) { throw new NotImplementedException(); }
    }
}
