namespace B1Print.Model
{
    /// <summary>
    /// What one action did, in words: the notes of its delivery-log row.
    /// </summary>
    public class PerformActionResult
    {
        public PerformActionResult(string notes)
        {
            Notes = notes;
        }

        public string Notes { get; private set; }
    }
}
