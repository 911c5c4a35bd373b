namespace QuickCreate.Model
{
    /// <summary>
    /// A numbering series of business partners (NNM1).
    /// </summary>
    public class NumberingSeries
    {
        public int Series { get; set; }
        public bool IsManual { get; set; }
        public string NextAutoNumber { get; set; }
    }
}
