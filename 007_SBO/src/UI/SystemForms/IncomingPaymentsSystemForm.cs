/*
 * Base for wrappers of the system form of type FormType, which it passes to ModuleFormSystemForm.
 */
using System;

namespace SBO.UI.SystemForms
{
    public abstract class IncomingPaymentsSystemForm : ModuleFormSystemForm
    {
        public const String FormType = "170";

        protected IncomingPaymentsSystemForm()
            : base(FormType)
        {
        }
    }
}
