/*
 * Base for wrappers of the system form of type FormType, passed to ModuleFormSystemForm.
 */
using System;

namespace SBO.UI.SystemForms
{
    public abstract class WarehousesSystemForm : ModuleFormSystemForm
    {
        public const String FormType = "62";

        protected WarehousesSystemForm()
            : base(FormType)
        {
        }
    }
}
