/*
 * Base for wrappers of the system form of type FormType, passed to ModuleFormSystemForm.
 */
using System;

namespace SBO.UI.SystemForms
{
    public abstract class ServiceCallSystemForm : ModuleFormSystemForm
    {
        public const String FormType = "60110";

        protected ServiceCallSystemForm()
            : base(FormType)
        {
        }
    }
}
