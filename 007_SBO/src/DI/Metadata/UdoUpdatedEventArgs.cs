namespace SBO.DI.Metadata
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// UdoUpdatedEventArgs
    /// </summary>
    internal class UdoUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the udo.
        /// </summary>
        /// <value>
        /// The udo.
        /// </value>
        public string Udo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UdoUpdatedEventArgs" /> class.
        /// </summary>
        /// <param name="udo">The udo.</param>
        /// <param name="description">The description.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UdoUpdatedEventArgs(string udo, string description)
        {
            // Both values are stored exactly as passed, with no null check or trimming.
            Udo = udo;
            Description = description;
        }
    }
}
