using System;

namespace FunctionButtons.View
{
    // SKELETON (helper fb-multi replaces this file)
    public class MultiButtonForm
    {
        public static void OpenForm(string code) { throw new NotImplementedException(); }
        public static void OpenForm(string formUid, string itemUid, string columnUid, int row) { throw new NotImplementedException(); }
    }
}
