namespace Shared.View
{
    /// <summary>
    /// The e-mail button of a viewer was pressed: the client form the report was run from and the
    /// caller's own value given to the viewer.
    /// </summary>
    public class EmailEventArgs
    {
        public EmailEventArgs(string parentFormUid, object parameter)
        {
            ParentFormUid = parentFormUid;
            Parameter = parameter;
        }

        public string ParentFormUid { get; private set; }
        public object Parameter { get; private set; }
    }
}
