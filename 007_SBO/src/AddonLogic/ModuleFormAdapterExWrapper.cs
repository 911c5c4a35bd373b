namespace SBO.AddonLogic
{
    /// <summary>
    /// Keeps a form adapter together with its form type, unique id and type name so they can be
    /// looked up together.
    /// </summary>
    internal class ModuleFormAdapterExWrapper
    {
        /// <summary>
        /// Gets the type of the form.
        /// </summary>
        /// <value>The type of the form.</value>
        public string FormType { get; private set; }

        /// <summary>
        /// Gets the unique id.
        /// </summary>
        /// <value>The unique id.</value>
        public string UniqueId { get; private set; }

        /// <summary>
        /// Gets the form.
        /// </summary>
        /// <value>The form.</value>
        public ModuleFormAdapterEx Form { get; private set; }

        /// <summary>
        /// Gets or sets the full name of the type.
        /// </summary>
        /// <value>The full name of the type.</value>
        public string FullTypeName { get; set; }

        /// <summary>
        /// Gets or sets whether the form is subscribed to log instance open events.
        /// </summary>
        public bool IsSubscribedToLogInstanceOpen { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleFormAdapterExWrapper"/> class.
        /// </summary>
        /// <param name="formType">Type of the form.</param>
        /// <param name="uniqueId">The unique id.</param>
        /// <param name="form">The form.</param>
        /// <param name="fullTypeName">Full name of the type.</param>
        public ModuleFormAdapterExWrapper(string formType, string uniqueId, ModuleFormAdapterEx form, string fullTypeName)
        {
            this.FormType = formType;
            this.UniqueId = uniqueId;
            this.Form = form;
            this.FullTypeName = fullTypeName;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        /// <remarks>DOES NOT CLONE THE UNDERLYING FORM ADAPTER REFERENCE</remarks>
        public ModuleFormAdapterExWrapper Clone()
        {
            // Shallow copy: the clone shares the same Form instance, so closing or changing it
            // affects both wrappers; the subscription flag is copied separately because the
            // constructor does not take it.
            return new ModuleFormAdapterExWrapper(this.FormType, this.UniqueId, this.Form, this.FullTypeName)
                       {
                           IsSubscribedToLogInstanceOpen = this.IsSubscribedToLogInstanceOpen
                       };
        }
    }
}
