namespace ItemPMT_Editor.Common
{
    /// <summary>
    /// Shared texts: the separator of the text forms, the names shown for an empty choice and for
    /// an ID past the end of the text list, and the file dialog filters.
    /// </summary>
    public static class C
    {
        public const string Comma = ",";
        public const string None = "None";
        public const string out_of_bounds = "<out of bounds>";

        public const string filter_bin_prs_all = "Item table (*.bin;*.prs)|*.bin;*.prs|All files (*.*)|*.*";
        public const string filter_php_all = "PHP file (*.php)|*.php|All files (*.*)|*.*";
        public const string filter_sql_all = "SQL file (*.sql)|*.sql|All files (*.*)|*.*";
    }
}
