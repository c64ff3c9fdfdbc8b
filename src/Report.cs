namespace Business.Entities
{
    /// <summary>
    /// A column of an exported report: the header text written and the DataTable column read.
    /// </summary>
    public class Report
    {
        public string HeaderName { get; set; }

        public string ColumnName { get; set; }
    }
}
