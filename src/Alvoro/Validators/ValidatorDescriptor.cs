/*
 * Holds one column's rule settings and the value to check; the base validator checks ColumnValue
 * only when it holds a string.
 */
namespace Alvoro.Validators
{
    public class ValidatorDescriptor
    {
        public bool CheckForProfaneWord { get; set; }

        public string ColumnName { get; set; }

        public string InvalidCharacters { get; set; }

        public bool MayBeEmpty { get; set; }

        public int? MinimumLength { get; set; }

        public object ColumnValue { get; set; }
    }
}
